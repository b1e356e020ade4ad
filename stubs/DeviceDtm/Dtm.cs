// Stand-in for a device vendor's DTM: its DTM, info builder and static function objects.
using Fdt.Dtm;

namespace DeviceDtm
{
    public class DeviceTypeManager : IDtm
    {
    }

    public class DtmInfoBuilder : IDtmInfoBuilder
    {
    }

    public class StaticFunction : IStaticFunction
    {
    }
}
