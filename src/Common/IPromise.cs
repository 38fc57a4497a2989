/*
 * Describes a promise by its state (pending, rejected or resolved), with Then to register a
 * handler, and a typed form that also carries a value and an error.
 */
using System;

namespace NORLAFEN.Common
{
    public enum LoadAssetError
    {
        None = 0,
        UnableToLoadAssetTypeFromBundle = 1,
        UnableToLoadBundle = 2,
    }

    public enum PromiseState
    {
        Pending = 0,
        Rejected = 1,
        Resolved = 2,
    }

    public interface IPromise
    {
        PromiseState State { get; }
        bool Pending { get; }
        bool Rejected { get; }
        bool Resolved { get; }
        void Then(Action<IPromise> handler);
    }

    public interface Promise<V, E> : IPromise
    {
        V Value { get; }
        E Error { get; }
        void Then(Action<Promise<V, E>> handler);
    }
}
