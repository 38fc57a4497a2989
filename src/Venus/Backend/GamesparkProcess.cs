using System.Collections;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using NORLAFEN.Common;
using NORLAFEN.Gamespark;

namespace NORLAFEN.Venus.Backend
{
    //
    // A process that sends one request and settles from its response: errors are mapped by MapError, or else by the
    // default errors; a response without errors is handed to Read.
    //
    public abstract class GamesparkProcess<T, OUT> : RunnableDeferred<T, Error> where OUT : GSTypedResponse
    {
        protected IEnumerator Send<IN>(GSTypedRequest<IN, OUT> request) where IN : GSTypedRequest<IN, OUT>
        {
            var receiver = new GamesparkReceiver<OUT>();
            yield return receiver.Wait(request);

            if (receiver.Response.HasErrors)
            {
                Reject(MapError(receiver.Response.Errors) ?? GamesparkHelper.MakeDefaultError(receiver.Response.Errors));
                yield break;
            }

            Read(receiver.Response);
        }

        protected virtual Error? MapError(GSData errors)
        {
            return null;
        }

        protected abstract void Read(OUT response);
    }

    //
    // A process that logs one event of the game's cloud code and converts the script data it answers.
    //
    public abstract class GamesparkEventProcess<T, R> : GamesparkProcess<T, LogEventResponse> where R : class
    {
        protected abstract string EventKey { get; }

        protected virtual void SetAttributes(LogEventRequest request)
        {
        }

        protected abstract T Convert(R response);

        protected override IEnumerator Sequence()
        {
            var request = new LogEventRequest();
            request.SetEventKey(EventKey);
            SetAttributes(request);
            return Send(request);
        }

        protected override void Read(LogEventResponse response)
        {
            var data = GamesparkHelper.DeserializeScriptData<R>(response);
            if (data == null)
            {
                Reject(Error.SerilizationError);
                return;
            }

            Resolve(Convert(data));
        }
    }

    //
    // A process that logs one event and settles without a value.
    //
    public abstract class GamesparkEventProcess : GamesparkEventProcess<None, GamesparkEventProcess.NoData>
    {
        public class NoData
        {
        }

        protected override None Convert(NoData response)
        {
            return null;
        }
    }
}
