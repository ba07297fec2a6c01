/*
 * Holds the process-wide set of byte array pools, reached through the static singleton. Each pool
 * is created on the first read of its property, with its own fixed size argument and the shared
 * maximum count.
 */
using Game.IO;

namespace Game
{
    public class MainLogic : ThreadLogic, ISingleton
    {
        public static MainLogic s_singleton;
        private IArrayPool<byte> _pool_test;
        private IArrayPool<byte> _pool_2K;
        private IArrayPool<byte> _pool_4K;
        private IArrayPool<byte> _pool_8K;
        private IArrayPool<byte> _pool_16K;

        /// <summary>
        /// The constructor always replaces this initializer, and its default of 10000 applies when
        /// no count is passed; the value only reaches pools not yet created.
        /// </summary>
        private int pool_max_count = 100000;

        public MainLogic(int _pool_max_count = 10000)
        {
            // The most recently constructed instance becomes the singleton; after ClearSingleton,
            // singleton returns null.
            s_singleton = this;
            pool_max_count = _pool_max_count;
        }

        public void ClearSingleton()
        {
            s_singleton = null;
        }

        public static MainLogic singleton
        {
            get
            {
                return MainLogic.s_singleton;
            }
        }

        public IArrayPool<byte> pool_test
        {
            get
            {
                if( _pool_test == null )
                    _pool_test = new ArrayPool<byte>(5, pool_max_count);
                return _pool_test;
            }
        }

        public IArrayPool<byte> pool_2K
        {
            get
            {
                if( _pool_2K == null )
                    _pool_2K = new ArrayPool<byte>(2048, pool_max_count);
                return _pool_2K;
            }
        }

        public IArrayPool<byte> pool_4K
        {
            get
            {
                if( _pool_4K == null )
                    _pool_4K = new ArrayPool<byte>(4096, pool_max_count);
                return _pool_4K;
            }
        }

        public IArrayPool<byte> pool_8K
        {
            get
            {
                if( _pool_8K == null )
                    _pool_8K = new ArrayPool<byte>(8192, pool_max_count);
                return _pool_8K;
            }
        }

        public IArrayPool<byte> pool_16K
        {
            get
            {
                if( _pool_16K == null )
                    _pool_16K = new ArrayPool<byte>(16384, pool_max_count);
                return _pool_16K;
            }
        }
    }
}
