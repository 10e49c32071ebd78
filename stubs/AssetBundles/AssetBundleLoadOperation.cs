// Stand-in for AssetBundles' AssetBundleLoadOperation (not rebuilt): a yieldable load that runs until it is done.
using System.Collections;

namespace AssetBundles
{
    public class AssetBundleLoadOperation : IEnumerator
    {
        internal bool done;

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return !done;
        }

        public void Reset()
        {
        }
    }
}
