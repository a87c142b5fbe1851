// Stand-in for the Promises plug-in (namespace Promises): the producer side of a Promise<T>;
// Resolve or Reject settles its promise once, without an argument with default(T).
namespace Promises
{
    public class Deferred<T>
    {
        private readonly Promise<T> promise = new Promise<T>();

        public Promise<T> Promise()
        {
            return promise;
        }

        public void Resolve()
        {
            promise.Resolve(default(T));
        }

        public void Resolve(T value)
        {
            promise.Resolve(value);
        }

        public void Reject()
        {
            promise.Reject(default(T));
        }

        public void Reject(T value)
        {
            promise.Reject(value);
        }
    }
}
