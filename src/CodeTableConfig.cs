using System.Collections.Generic;

/// <summary>
/// Client switches read from the server's code table (group "Config"). ReloadConfig runs each
/// time the code table has been loaded. A switch is off only when its value is exactly "0", as
/// the other code-table switches are read; a switch missing from the table keeps its default.
/// </summary>
public class CodeTableConfig
{
	public static readonly CodeTableConfig instance = new CodeTableConfig();

	private bool isResendOn = true;

	/// <summary>
	/// Whether requests still waiting for their answer are sent again after a reconnect.
	/// </summary>
	public bool GetIsResendOn
	{
		get { return isResendOn; }
	}

	public void ReloadConfig()
	{
		List<string> resendOn = CodeMGR.GetCode("Config", "IsResendOn", false);
		if (resendOn != null && resendOn.Count > 0)
		{
			isResendOn = resendOn[0] != "0";
		}
	}
}
