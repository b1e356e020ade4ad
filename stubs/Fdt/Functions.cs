// Stand-in for the FDT 2 function interfaces and descriptions (Fdt.Dtm.Functions).
using System;

namespace Fdt.Dtm.Functions
{
    public interface ICommandFunction
    {
        IAsyncResult BeginExecute(int functionId, FdtList<FunctionArgument> parameters, ProgressCallback progress, AsyncCallback callback, object asyncState);

        void CancelExecute(IAsyncResult asyncResult);

        FunctionResult EndExecute(IAsyncResult asyncResult);
    }

    [Serializable]
    public class FunctionArgument
    {
        public FunctionArgument(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; private set; }

        public string Value { get; private set; }
    }

    [Serializable]
    public abstract class UiFunctionInfo
    {
        public string ClassName { get; set; }

        public string Label { get; set; }
    }

    [Serializable]
    public class UiControlFunctionInfo : UiFunctionInfo
    {
    }

    [Serializable]
    public class UiAppFunctionInfo : UiFunctionInfo
    {
    }

    [Serializable]
    public class UiCommandFunctionInfo : UiFunctionInfo
    {
    }
}
