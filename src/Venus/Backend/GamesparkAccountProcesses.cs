/*
 * Sends account changes to GameSparks and reads account details back, each as a deferred process
 * that settles exactly once. The credential changer builds a change-user-details request from
 * whichever public fields are non-null and maps known error codes to specific errors. The fetcher
 * combines the platform's external IDs with flags from the response script data into an
 * AccountDetails. Both build their request, yield on a GamesparkReceiver until the response
 * arrives, and then call Reject or Resolve. Callers set the public fields before the process
 * starts; the backend API does this before calling HandleAndReturn.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using NORLAFEN.Common;
using NORLAFEN.Components;
using NORLAFEN.Components.Json;
using NORLAFEN.Gamespark;
using NORLAFEN.Venus.Backend;

using GameSparks.Core;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

namespace NORLAFEN.Venus.Backend
{
    public class GamesparkAccountCrendentialChanger : RunnableDeferred<None, Error>
    {
        //
        // RunnableDeferred
        //
        protected override IEnumerator Sequence()
        {
            var request = new ChangeUserDetailsRequest();

            // A null field is left off the request, so a caller can change only the email, for
            // example, by setting just Email.
            if (Username != null)
                request.SetUserName(Username);

            if (NewPassword != null)
                request.SetNewPassword(NewPassword);

            if (OldPassword != null)
                request.SetOldPassword(OldPassword);

            if (Email != null)
            {
                // Email is not set through a built-in setter. It travels in the request's script
                // data under the key "Email".
                request.SetScriptData(new GSRequestData(new Dictionary<string, object>()
                {
                    { "Email", Email }
                }));
            }

            var receiver = new GamesparkReceiver<ChangeUserDetailsResponse>();
            // Suspends this coroutine until the receiver holds a response, so Response is non-null
            // after this line.
            yield return receiver.Wait(request);

            if (receiver.Response.HasErrors)
            {
                // Error keys are checked in order, so if the username is taken and the details are
                // unrecognised, CredentialsUsernameTaken wins. Each yield break stops the
                // sequence, so Resolve below is never reached after a Reject.
                switch (receiver.Response.Errors.GetString("USERNAME"))
                {
                    case "TAKEN":
                        Reject(Error.CredentialsUsernameTaken);
                        yield break;
                }

                switch (receiver.Response.Errors.GetString("DETAILS"))
                {
                    case "UNRECOGNISED":
                        Reject(Error.CredentialsInvalid);
                        yield break;
                }

                // Errors under any other key fall back to the shared mapping: authentication,
                // event key or timeout, otherwise Unknown.
                Reject(GamesparkHelper.MakeDefaultError(receiver.Response.Errors));
                yield break;
            }

            Resolve();
        }

        public string Username;
        public string NewPassword;
        public string OldPassword;

        public string Email;
    }

    public class GamesparkAccountFetcher : RunnableDeferred<AccountDetails, Error>
    {
        /// <summary>
        /// Shape of the script data. Its initialisers are the values used when the server sends no
        /// script data: no password, no email, and HasUsername true.
        /// </summary>
        protected class Response
        {
            [SerializedAs("HasPassword")] public bool HasPassword = false;
            [SerializedAs("HasEmail")] public bool HasEmail = false;
            [SerializedAs("HasUsername")] public bool HasUsername = true;
        }

        //
        // RunnableDeferred
        //
        protected override IEnumerator Sequence()
        {
            var request = new AccountDetailsRequest();

            var receiver = new GamesparkReceiver<AccountDetailsResponse>();
            yield return receiver.Wait(request);

            if (receiver.Response.HasErrors)
            {
                Reject(GamesparkHelper.MakeDefaultError(receiver.Response.Errors));
                yield break;
            }

            var facebookID = string.Empty;
            var facebookIsConnected = false;

            // The Facebook ID comes only from the "FB" entry in the external IDs. Without that
            // entry the account reports an empty ID and not connected.
            if (receiver.Response.ExternalIds.ContainsKey("FB"))
            {
                facebookID = receiver.Response.ExternalIds.GetString("FB");
                facebookIsConnected = true;
            }

            // Missing script data is not an error here. It falls back to the default Response,
            // unlike the achievement processes, which reject in that case.
            var scriptDataResponse = GamesparkHelper.DeserializeScriptData<Response>(receiver.Response);
            if (scriptDataResponse == null)
                scriptDataResponse = new Response();

            Resolve(new AccountDetails()
            {
                UID = receiver.Response.UserId,
                Name = receiver.Response.DisplayName,
                FacebookIsConnected = facebookIsConnected,
                FacebookID = facebookID,
                HasPassword = scriptDataResponse.HasPassword,
                HasUsername = scriptDataResponse.HasUsername,
                HasEmail = scriptDataResponse.HasEmail,
            });
        }
    }
}
