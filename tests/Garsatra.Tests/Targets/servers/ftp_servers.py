"""FTP on 127.0.0.1:2121 and FTPS (explicit TLS) on 127.0.0.1:2990 for the Targets tests: user garsatra,
password garsatra-ftp, writing into <dir>/ftp; the FTPS certificate is <dir>/ftps.crt with <dir>/ftps.key."""
import os
import sys

from pyftpdlib.authorizers import DummyAuthorizer
from pyftpdlib.handlers import FTPHandler, TLS_FTPHandler
from pyftpdlib.servers import FTPServer
from OpenSSL import SSL

base = sys.argv[1]
authorizer = DummyAuthorizer()
authorizer.add_user("garsatra", "garsatra-ftp", os.path.join(base, "ftp"), perm="elradfmw")


class Ftp(FTPHandler):
    pass


class Ftps(TLS_FTPHandler):
    certfile = os.path.join(base, "ftps.crt")
    keyfile = os.path.join(base, "ftps.key")
    tls_control_required = True
    tls_data_required = True
    # TLS 1.2: FtpWebRequest never reads the session tickets a TLS 1.3 server sends on the data
    # connection, so its close resets the connection and the server may lose the file's tail.
    ssl_protocol = SSL.TLSv1_2_METHOD


Ftp.authorizer = Ftps.authorizer = authorizer
FTPServer(("127.0.0.1", 2121), Ftp)
# Both servers share the default loop, so this serves the two.
FTPServer(("127.0.0.1", 2990), Ftps).serve_forever()
