// Stand-in for Sony.NP.ResponseBase (PS4 NpToolkit2): no PSN service here, so every response carries "not available".
namespace Sony.NP
{
	public class ResponseBase
	{
		public const int NOT_AVAILABLE = unchecked((int)0x80550001);
		public int ReturnCode = NOT_AVAILABLE;
		public bool IsErrorCode { get { return ReturnCode < 0; } }
		public string ConvertReturnCodeToString(FunctionTypes apiCalled)
		{
			return apiCalled + " returned 0x" + ReturnCode.ToString("X8") + (ReturnCode == NOT_AVAILABLE ? " (PSN service not available)" : "");
		}
	}
}
