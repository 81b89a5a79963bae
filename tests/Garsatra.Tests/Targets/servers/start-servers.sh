#!/usr/bin/env bash
# Starts the loopback servers the Targets tests upload to: FTP (2121) and FTPS (2990) through pyftpdlib,
# SFTP (2222) through a dedicated sshd with a test user and key made here. Runs as root; needs the Debian
# packages python3-pyftpdlib python3-openssl openssh-server openssl ca-certificates.
set -euo pipefail
here="$(cd "$(dirname "$0")" && pwd)"
dir=/tmp/garsatra-targets
for pid in "$dir/ftp.pid" "$dir/ssh/sshd.pid"; do
  [ -f "$pid" ] && kill "$(cat "$pid")" 2>/dev/null || true
done
rm -rf "$dir"
mkdir -p "$dir/ftp" "$dir/ssh" "$dir/sftp"

# FTPS: a self-signed certificate for 127.0.0.1, trusted system-wide so the uploader's TLS check passes.
openssl req -x509 -newkey rsa:2048 -nodes -days 2 -subj /CN=127.0.0.1 -addext subjectAltName=IP:127.0.0.1 \
  -keyout "$dir/ftps.key" -out "$dir/ftps.crt" 2>/dev/null
cp "$dir/ftps.crt" /usr/local/share/ca-certificates/garsatra-targets-ftps.crt
update-ca-certificates >/dev/null 2>&1
nohup /usr/bin/python3 "$here/ftp_servers.py" "$dir" >"$dir/ftp.log" 2>&1 &
echo $! >"$dir/ftp.pid"

# SFTP: user garsatra-sftp logs in with the key $dir/ssh/id_rsa and writes into $dir/sftp.
id garsatra-sftp >/dev/null 2>&1 || useradd -m -s /bin/sh garsatra-sftp
usermod -p '*' garsatra-sftp
ssh-keygen -q -t rsa -b 2048 -N "" -f "$dir/ssh/id_rsa"
ssh-keygen -q -t ed25519 -N "" -f "$dir/ssh/host_key"
install -d -m 700 -o garsatra-sftp ~garsatra-sftp/.ssh
install -m 600 -o garsatra-sftp "$dir/ssh/id_rsa.pub" ~garsatra-sftp/.ssh/authorized_keys
chown garsatra-sftp "$dir/sftp"
cat >"$dir/ssh/sshd_config" <<CONF
Port 2222
ListenAddress 127.0.0.1
HostKey $dir/ssh/host_key
PidFile $dir/ssh/sshd.pid
AuthorizedKeysFile .ssh/authorized_keys
PasswordAuthentication no
KbdInteractiveAuthentication no
UsePAM no
Subsystem sftp internal-sftp
CONF
mkdir -p /run/sshd
/usr/sbin/sshd -f "$dir/ssh/sshd_config"

for port in 2121 2990 2222; do
  for _ in $(seq 50); do
    (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null && break
    sleep 0.2
  done
  (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null || { echo "nothing listens on 127.0.0.1:$port" >&2; exit 1; }
done
