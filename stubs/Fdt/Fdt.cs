// Stand-in for the FDT 2 root types (Fdt namespace); the real FDT 2 interface assemblies are not served by any registry.
using System;
using System.Collections.Generic;

namespace Fdt
{
    public delegate void ProgressCallback(ProgressInfo progressInfo, object asyncState);

    public delegate void ProgressCallback<T>(ProgressInfo<T> progressInfo, object asyncState);

    [Serializable]
    public class ProgressInfo
    {
        public ProgressInfo(int percent)
        {
            Percent = percent;
        }

        public int Percent { get; private set; }
    }

    [Serializable]
    public class ProgressInfo<T> : ProgressInfo
    {
        public ProgressInfo(int percent)
            : base(percent)
        {
        }
    }

    [Serializable]
    public class FdtList<T> : List<T>
    {
        public FdtList()
        {
        }

        public FdtList(IEnumerable<T> items)
            : base(items)
        {
        }
    }
}
