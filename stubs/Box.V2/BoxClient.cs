// Stand-in for Box.V2's client: sends Box REST API requests to the addresses in its BoxConfig, with the session's bearer token.
using Box.V2.Auth;
using Box.V2.Config;
using Box.V2.Managers;

namespace Box.V2
{
    public class BoxClient
    {
        public BoxClient(BoxConfig config) : this(config, null)
        {
        }

        public BoxClient(BoxConfig config, OAuthSession session)
        {
            Auth = new AuthRepository(config, session);
            var service = new BoxService(Auth);
            FoldersManager = new BoxFoldersManager(config, service);
            FilesManager = new BoxFilesManager(config, service);
            UsersManager = new BoxUsersManager(config, service);
        }

        public AuthRepository Auth { get; }

        public BoxFoldersManager FoldersManager { get; }

        public BoxFilesManager FilesManager { get; }

        public BoxUsersManager UsersManager { get; }
    }
}
