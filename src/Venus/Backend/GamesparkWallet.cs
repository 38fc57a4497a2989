/*
 * Changes or reads the player's wallet through GameSparks events. Each of the three runnables
 * sends a LogEventRequest with its own event key, waits for the reply, and then either rejects
 * with a mapped error or resolves with the wallet deserialized from the response's script data.
 * Credit and debit send Currency and Amount as the Kind and Amount attributes and turn the
 * backend's per-attribute error strings into wallet errors. The fetcher sends no attributes, and
 * all of its errors take the generic path. Fields must be set before the sequence starts.
 */
using UnityEngine;

using NORLAFEN.Common;
using NORLAFEN.Gamespark;


namespace NORLAFEN.Venus.Backend
{
    public class GamesparkWalletCreditor : RunnableDeferred<WalletResult, Error>
    {
        /// <summary>
        /// Sent as the event's Kind attribute; an 'invalid' error under that key becomes
        /// WalletInvalidCurrency.
        /// </summary>
        public string Currency;
        /// <summary>
        /// Sent as the event's Amount attribute; an 'invalid' error under that key becomes
        /// WalletInvalidAmount.
        /// </summary>
        public int Amount;

        protected override System.Collections.IEnumerator Sequence()
        {
            var req = new GameSparks.Api.Requests.LogEventRequest();
            req.SetEventKey("WalletCredit");
            req.SetEventAttribute("Kind", Currency);
            req.SetEventAttribute("Amount", Amount);

            var rec = new GamesparkReceiver<GameSparks.Api.Responses.LogEventResponse>();
            yield return rec.Wait(req);

            if (rec.Response.HasErrors)
            {
                // The Kind check runs first, so a reply that flags both attributes reports the
                // invalid currency.
                switch (rec.Response.Errors.GetString("Kind"))
                {
                    case "invalid":
                        Reject(Error.WalletInvalidCurrency);
                        yield break;
                }

                switch (rec.Response.Errors.GetString("Amount"))
                {
                    case "invalid":
                        Reject(Error.WalletInvalidAmount);
                        yield break;
                }

                // Errors not matched above fall back to the generic mapping of the whole error
                // object.
                Reject(GamesparkHelper.MakeDefaultError(rec.Response.Errors));
                yield break;
            }

            // A null wallet means the script data could not be read, and this is reported as a
            // serialization error rather than as success.
            var wallet = GamesparkHelper.DeserializeScriptData<GamesparkWallet>(rec.Response);
            if (wallet == null)
            {
                Reject(Error.SerilizationError);
                yield break;
            }

            // AsResult converts the backend wallet shape into the WalletResult the caller
            // receives.
            Resolve(wallet.AsResult());
        }
    }

    /// <summary>
    /// Same flow as the creditor, but with the WalletDebit event and one extra Amount error,
    /// 'insufficient', which maps to WalletInsufficientFunds.
    /// </summary>
    public class GamesparkWalletDebitor : RunnableDeferred<WalletResult, Error>
    {
        public string Currency;
        public int Amount;

        protected override System.Collections.IEnumerator Sequence()
        {
            var req = new GameSparks.Api.Requests.LogEventRequest();
            req.SetEventKey("WalletDebit");
            req.SetEventAttribute("Kind", Currency);
            req.SetEventAttribute("Amount", Amount);

            var rec = new GamesparkReceiver<GameSparks.Api.Responses.LogEventResponse>();
            yield return rec.Wait(req);

            if (rec.Response.HasErrors)
            {
                switch (rec.Response.Errors.GetString("Kind"))
                {
                    case "invalid":
                        Reject(Error.WalletInvalidCurrency);
                        yield break;
                }

                // 'invalid' and 'insufficient' under Amount map to different wallet errors; any
                // other value continues to the generic error.
                switch (rec.Response.Errors.GetString("Amount"))
                {
                    case "invalid":
                        Reject(Error.WalletInvalidAmount);
                        yield break;
                    case "insufficient":
                        Reject(Error.WalletInsufficientFunds);
                        yield break;
                }

                Reject(GamesparkHelper.MakeDefaultError(rec.Response.Errors));
                yield break;
            }

            var wallet = GamesparkHelper.DeserializeScriptData<GamesparkWallet>(rec.Response);
            if (wallet == null)
            {
                Reject(Error.SerilizationError);
                yield break;
            }

            Resolve(wallet.AsResult());
        }
    }

    /// <summary>
    /// Reads the wallet without changing it; because it sends no attributes, every error reply
    /// takes the generic path.
    /// </summary>
    public class GamesparkWalletFetcher : RunnableDeferred<WalletResult, Error>
    {
        protected override System.Collections.IEnumerator Sequence()
        {
            var req = new GameSparks.Api.Requests.LogEventRequest();
            req.SetEventKey("WalletFetch");

            var rec = new GamesparkReceiver<GameSparks.Api.Responses.LogEventResponse>();
            yield return rec.Wait(req);

            if (rec.Response.HasErrors)
            {
                Reject(GamesparkHelper.MakeDefaultError(rec.Response.Errors));
                yield break;
            }

            var wallet = GamesparkHelper.DeserializeScriptData<GamesparkWallet>(rec.Response);
            if (wallet == null)
            {
                Reject(Error.SerilizationError);
                yield break;
            }

            Resolve(wallet.AsResult());
        }
    }
}
