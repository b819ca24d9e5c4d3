// Stand-in for the HSP platform SDK (HSPResult): the result every HSP callback carries; code 0 is success.
using System;

public class HSPResult : IDisposable
{
	/// <summary>Result codes the game tests for by name. No caller fixes their numbers; these are this stand-in's.</summary>
	public enum HSPResultCode
	{
		HSP_RESULT_CODE_SUCCESS = 0,
		HSP_RESULT_CODE_APP_ERROR = 0x0001,
		HSP_RESULT_CODE_USER_CANCELED = 0x0002,
		HSP_RESULT_CODE_ALREADY_LOGGEDIN = 0x1010,
		HSP_RESULT_CODE_ALREADY_MAPPED_ACCOUNT_TO_SNO = 0x1011,
	}

	private readonly string domain;
	private readonly int code;
	private readonly int detailCode;
	private readonly string message;

	public HSPResult(string domain, int code, int detailCode, string message)
	{
		this.domain = domain;
		this.code = code;
		this.detailCode = detailCode;
		this.message = message;
	}

	internal static HSPResult Success()
	{
		return new HSPResult("HSPSERVICE", (int)HSPResultCode.HSP_RESULT_CODE_SUCCESS, 0, string.Empty);
	}

	internal static HSPResult Failure(HSPResultCode code, string message)
	{
		return new HSPResult("HSPSERVICE", (int)code, 0, message);
	}

	public bool IsSuccess() { return code == 0; }
	public string GetDomain() { return domain; }
	public int GetCode() { return code; }
	public int GetDetailCode() { return detailCode; }
	public string GetMessage() { return message; }

	public void Dispose()
	{
	}

	public override string ToString()
	{
		return string.Format("[{0}] code {1} ({2}): {3}", domain, code, detailCode, message);
	}
}
