// Stand-in for the FDT 2 DTM interfaces (Fdt.Dtm, Fdt.Dtm.DataAccess, Fdt.Communication, Fdt.Frame, Fdt.Frame.Ui).
using System;
using Fdt.Communication;

namespace Fdt.Dtm
{
    public interface IDtm
    {
    }

    public interface IDtmInfoBuilder
    {
    }

    public interface IStaticFunction
    {
    }

    public enum OnlineState
    {
        Disconnected,
        StandBy,
        Connecting,
        ConnectedCheckingDevice,
        Connected,
        Disconnecting,
        Disturbed
    }

    [Serializable]
    public class TypeInfo
    {
    }

    [Serializable]
    public class UserInfo
    {
    }

    [Serializable]
    public class FunctionResult
    {
        public FunctionResult(bool succeeded)
        {
            Succeeded = succeeded;
        }

        public bool Succeeded { get; private set; }
    }

    public delegate void CloseMeRequestHandler(Guid invokeId);

    public delegate void OnlineStateChangedHandler(Guid dtmSystemTag, OnlineState onlineState, CommunicationError error);

    public delegate void CommunicationInProgressChangedHandler(Guid dtmSystemTag, bool isCommunicating);

    public delegate void ModifiedInDtmChangedHandler(Guid dtmSystemTag, bool modifiedInDtm);
}

namespace Fdt.Dtm.DataAccess
{
    public enum ModificationInDtm
    {
        EqualToDevice,
        UnequalToDevice
    }
}

namespace Fdt.Communication
{
    [Serializable]
    public class CommunicationError
    {
    }
}

namespace Fdt.Frame
{
    public interface IFrame
    {
    }

    public enum TraceEventType
    {
        Off,
        Error,
        Warning,
        Information,
        Verbose
    }
}

namespace Fdt.Frame.Ui
{
    public interface IProgressUi
    {
    }
}
