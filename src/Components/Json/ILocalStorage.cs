/*
 * Declares storage for one object, with calls to read, write, clear and replace it, and a plainer
 * storage that reads or overwrites a string.
 */
namespace NORLAFEN.Components.Json
{
    public interface ILocalStorage<T>
    {
        T Object { get; }
        bool CanLoad { get; }
        bool Read();
        void ReadAndSerializeOnto(T targetObject);
        bool Write();
        void ReplaceWithInstance(T sourceObject);
        bool Clear();
    }

    public interface IStringStorage
    {
        bool CanRead { get; }
        bool Overwrite(string content);
        string Read();
    }
}
