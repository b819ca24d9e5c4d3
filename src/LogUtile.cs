using System.Diagnostics;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// <para>Log 출력용 도우미 스크립트</para>
/// <para>↳ Error 와 warring 을 호출한 상위 메소드 명도 출력해준다</para>
/// </summary>
internal class LogUtile
{
    /// <summary>
    /// 호출된 상위 메소드 리스트를 출력해준다
    /// </summary>
    public static void LogError(string _errorContext, int stackDepth = 1)
    {
        // The output is the message followed by one line per stack frame, in the form "file:method
        // line".
        StringBuilder sb = new StringBuilder();
        sb.AppendLine(_errorContext);

        // stackDepth: 객체가 호출되었을때 이 인수를 보내면 
        // frames[0] = LogError 부속함수 
        // frames[1] = 호출된 객체 Method 정보 
        // frames[2] = 호출된 객체를 만든 객체 Method 정보 이므로 
        // frames[0]을 제외하고 출력하도록 설정
        // true 명시 = 행번호까지 확인
        StackTrace st = new StackTrace(stackDepth, true);
        // 어딜 호출했는지 for 문을 통해 출력해준다
        foreach (var frame in st.GetFrames())
        {
            // Line numbers and file names only appear when debug symbols are present, so otherwise
            // they show as 0 and empty.
            sb.AppendFormat("{0}:{1} {2}\n", Path.GetFileNameWithoutExtension(frame.GetFileName()), frame.GetMethod(), frame.GetFileLineNumber());
        }

        UnityEngine.Debug.LogError(sb.ToString());
    }

    /// <summary>
    /// 호출된 상위 메소드 리스트를 출력해준다
    /// </summary>
    public static void LogWarning(string _errorContext, int stackDepth = 1)
    {
        StringBuilder sb = new StringBuilder();
        sb.AppendLine(_errorContext);

        // stackDepth: 객체가 호출되었을때 이 인수를 보내면 
        // frames[0] = LogError 부속함수 
        // frames[1] = 호출된 객체 Method 정보 
        // frames[2] = 호출된 객체를 만든 객체 Method 정보 이므로 
        // frames[0]을 제외하고 출력하도록 설정
        // true 명시 = 행번호까지 확인
        StackTrace st = new StackTrace(stackDepth, true);
        // 어딜 호출했는지 for 문을 통해 출력해준다
        foreach (var frame in st.GetFrames())
        {
            sb.AppendFormat("{0}:{1} {2}\n", Path.GetFileNameWithoutExtension(frame.GetFileName()), frame.GetMethod(), frame.GetFileLineNumber());
        }

        UnityEngine.Debug.LogWarning(sb.ToString());
    }
}
