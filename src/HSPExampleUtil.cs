public class HSPExampleUtil
{

    public static string GetDisplayHSPResult(HSPResult result)
    {
        if (result != null)
        {
            return string.Format(">>>> Result\n[Code] : {0:x}\n[DetailCode] : {1:x}\n[Message] : {2}\n\n", result.GetCode(), result.GetDetailCode(), result.GetMessage());
        }

        return string.Empty;
    }

    public static string GetDisplayCallbackResult(string name, object value, bool isChild = false)
    {
        if (value != null)
        {
            if (isChild)
            {
                return string.Format("\t[{0}]\n\t{1}\n", name, value.ToString());
            }
            else
            {
                return string.Format("[{0}]\n{1}\n", name, value.ToString());
            }
        }

        return string.Empty;
    }

    public static string GetDisplayConfiguration()
    {
        string contents = ">>>> Configuration\n";

        contents += string.Format("[Log level] : {0}\n", HSPConfiguration.LogLevel);
        contents += string.Format("[Launching zone] : {0}\n", HSPConfiguration.LaunchingZone);

        if (HSPConfiguration.MarketCode == "KG")
        {
            contents += string.Format("[Market] : {0}\n", "Google Play Store");
        }
        else if (HSPConfiguration.MarketCode == "KS")
        {
            contents += string.Format("[Market] : {0}\n", "T Store");

        }
        else if (HSPConfiguration.MarketCode == "KA")
        {
            contents += string.Format("[Market] : {0}\n", "Apple Store");
        }

        return contents;
    }
}
