using GameSparks.Api.Requests;
using GameSparks.Core;

namespace NORLAFEN.Venus.Backend
{
    public class GamesparkJsonBlobStorer : GamesparkEventProcess
    {
        public string Kind;
        public string Blob;

        protected override string EventKey { get { return "BlobStore"; } }

        protected override void SetAttributes(LogEventRequest request)
        {
            request.SetEventAttribute("Kind", Kind);
            request.SetEventAttribute("Blob", Blob);
        }

        protected override Error? MapError(GSData errors)
        {
            return GamesparkJsonBlobFetcher.MapBlobError(errors);
        }
    }

    public class GamesparkJsonBlobFetcher : GamesparkEventProcess<string, GamesparkJsonBlobFetcher.Response>
    {
        public class Response
        {
            public string Blob = null;
        }

        public string Kind;

        protected override string EventKey { get { return "BlobFetch"; } }

        protected override void SetAttributes(LogEventRequest request)
        {
            request.SetEventAttribute("Kind", Kind);
        }

        protected override Error? MapError(GSData errors)
        {
            return MapBlobError(errors);
        }

        protected override string Convert(Response response)
        {
            return response.Blob;
        }

        public static Error? MapBlobError(GSData errors)
        {
            switch (errors.GetString("Kind"))
            {
                case "invalid": return Error.BlobInvalidKind;
                case "not_found": return Error.BlobNotFound;
            }

            switch (errors.GetString("Blob"))
            {
                case "invalid": return Error.BlobInvalidBlob;
            }
            return null;
        }
    }
}
