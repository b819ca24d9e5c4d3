/*
 * Holds an empty MonoBehaviourGUI subclass, two PC flags whose getters return false, and a helper
 * that describes one stack frame as a file name, a line number and a method.
 */
using UnityEngine;
using Client;
using Server;
using Prime31;

public class P2pMenu : MonoBehaviourGUI
{
    

}

public class Is
{
    #region PC 버전
    public static bool PcsPC
    {
        get
        {
            return false;
        }
    }

    public static bool KdhPC
    {
        get
        {
            return false;
        }
    }
    #endregion
}

public class Util
{
	public static string GetMethodInfo(int skipFrame = 1)
	{
		// The default skipFrame of 1 steps past this method's own frame, so the text describes
		// whoever called GetMethodInfo.
		System.Diagnostics.StackFrame stackFrame = new System.Diagnostics.StackFrame(skipFrame, true);
		
		string result = string.Empty;
		
		if (stackFrame.GetMethod() != null)
		{
			result = string.Format("File:{0} {1} \r\n{2}", System.IO.Path.GetFileNameWithoutExtension(stackFrame.GetFileName()), stackFrame.GetFileLineNumber(), stackFrame.GetMethod());
		}
		
		return result;
	}
}
