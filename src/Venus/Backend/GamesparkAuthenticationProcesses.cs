using System.Collections;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using NORLAFEN.Common;

namespace NORLAFEN.Venus.Backend
{
    public abstract class GamesparkAuthenticationProcess<OUT> : GamesparkProcess<AuthenticationResult, OUT> where OUT : AuthenticationResponse
    {
        protected override void Read(OUT response)
        {
            Resolve(new AuthenticationResult() { UID = response.UserId });
        }
    }

    public class GamesparkDeviceAuthenticator : GamesparkAuthenticationProcess<AuthenticationResponse>
    {
        protected override IEnumerator Sequence()
        {
            var request = new DeviceAuthenticationRequest();
            request.SetDeviceId(GS.GSPlatform.DeviceId);
            request.SetDeviceOS(GS.GSPlatform.DeviceOS);
            return Send(request);
        }
    }

    public class GamesparkCredentialsAuthenticator : GamesparkAuthenticationProcess<AuthenticationResponse>
    {
        public string Username;
        public string Password;

        protected override IEnumerator Sequence()
        {
            var request = new AuthenticationRequest();
            request.SetUserName(Username);
            request.SetPassword(Password);
            return Send(request);
        }

        protected override Error? MapError(GSData errors)
        {
            switch (errors.GetString("DETAILS"))
            {
                case "UNRECOGNISED": return Error.CredentialsInvalid;
            }
            return null;
        }
    }

    public class GamesparkCredentialsRegister : GamesparkAuthenticationProcess<RegistrationResponse>
    {
        public string Username;
        public string Password;
        public string DisplayName;

        protected override IEnumerator Sequence()
        {
            var request = new RegistrationRequest();
            request.SetUserName(Username);
            request.SetPassword(Password);
            request.SetDisplayName(DisplayName);
            return Send(request);
        }

        protected override Error? MapError(GSData errors)
        {
            switch (errors.GetString("USERNAME"))
            {
                case "TAKEN": return Error.CredentialsUsernameTaken;
            }
            return null;
        }
    }

    public class GamesparkFacebookAuthenticator : GamesparkAuthenticationProcess<AuthenticationResponse>
    {
        public string AccessKey;

        protected override IEnumerator Sequence()
        {
            var request = new FacebookConnectRequest();
            request.SetAccessToken(AccessKey);
            request.SetDoNotLinkToCurrentPlayer(true);
            return Send(request);
        }

        protected override Error? MapError(GSData errors)
        {
            return GamesparkFacebookConnector.MapFacebookError(errors);
        }
    }

    public class GamesparkFacebookConnector : GamesparkProcess<None, AuthenticationResponse>
    {
        public string AccessKey;

        protected override IEnumerator Sequence()
        {
            var request = new FacebookConnectRequest();
            request.SetAccessToken(AccessKey);
            request.SetErrorOnSwitch(true);
            return Send(request);
        }

        protected override Error? MapError(GSData errors)
        {
            return MapFacebookError(errors);
        }

        protected override void Read(AuthenticationResponse response)
        {
            Resolve();
        }

        public static Error? MapFacebookError(GSData errors)
        {
            switch (errors.GetString("accessToken"))
            {
                case "NOTAUTHENTICATED": return Error.FacebookAccessTokenInvalid;
                case "SWITCH": return Error.FacebookAccountSwitch;
                case "ALREADY_LINKED": return Error.FacebookAccountAlreadyLinked;
            }
            return null;
        }
    }

    public class GamesparkFacebookDisconnector : GamesparkEventProcess
    {
        protected override string EventKey { get { return "FacebookDisconnect"; } }

        protected override Error? MapError(GSData errors)
        {
            switch (errors.GetString("FB"))
            {
                case "not_linked": return Error.FacebookAccountNotLinked;
                case "cannot_unlink": return Error.FacebookAccountCannotBeUnlinked;
            }
            return null;
        }
    }
}
