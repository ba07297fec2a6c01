/*
 * Creates a worker's data on first request and returns the stored object afterwards. If the
 * creator returns null, it runs again next time.
 */
using System;

namespace Game
{
    public static class IWorkerExtern
    {
        public static object GetOrCreateData(this IWorker _this, Func<object> creator)
        {
            if(_this.data == null)
                _this.data = creator();
            return _this.data;
        }
    }
}
