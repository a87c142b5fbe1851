// Stand-in for the Promises plug-in (namespace Promises): the producer side of a Promise without a
// value; Resolve settles its promise once.
namespace Promises
{
    public class Deferred
    {
        private readonly Promise promise = new Promise();

        public Promise Promise()
        {
            return promise;
        }

        public void Resolve()
        {
            promise.Resolve();
        }
    }
}
