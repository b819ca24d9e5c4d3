using UnityEngine;

public class HSPGUI
{
    public static int OldLabelFontSize = 0;
    public static int OldBoxFontSize = 0;
    public static int OldButtonFontSize = 0;
    public static int OldTextAreaFontSize = 0;

    public static int LabelFontSize = 15;
    public static int BoxFontSize = 20;
    public static int SelectionGridBoxFontSize = 13;
    public static int ButtonFontSize = 20;
    public static int TextAreaFontSize = 20;
    public static int ButtonHeightRatio = 10;

    public static void ApplyResolution()
    {
        Resolution currentResolution = Screen.currentResolution;
        int width = currentResolution.width;
        int height = currentResolution.height;

        if (width < 320 && height < 480)
        {
            //240 x 320

            LabelFontSize = 9;
            BoxFontSize = 12;
            SelectionGridBoxFontSize = 10;
            ButtonFontSize = 10;
            TextAreaFontSize = 12;
            ButtonHeightRatio = 12;
        }
        else if (width == 320 && height == 480)
        {
            //320 x 480

            LabelFontSize = 11;
            BoxFontSize = 14;
            SelectionGridBoxFontSize = 12;
            ButtonFontSize = 14;
            TextAreaFontSize = 14;
            ButtonHeightRatio = 12;

        }
        else if (width == 360 && height == 640)
        {
            //360 x 640

            LabelFontSize = 11;
            BoxFontSize = 15;
            SelectionGridBoxFontSize = 13;
            ButtonFontSize = 15;
            TextAreaFontSize = 15;
            ButtonHeightRatio = 11;

        }
        else if (((width == 480 && height == 800) || (width == 480 && height == 854)))
        {
            //480 x 800 and 480 x854

            LabelFontSize = 11;
            BoxFontSize = 17;
            SelectionGridBoxFontSize = 15;
            ButtonFontSize = 17;
            TextAreaFontSize = 17;
            ButtonHeightRatio = 10;
        }
        else if (width == 540 && height == 960)
        {
            //540 x 960

            LabelFontSize = 12;
            BoxFontSize = 20;
            SelectionGridBoxFontSize = 17;
            ButtonFontSize = 25;
            TextAreaFontSize = 19;
            ButtonHeightRatio = 8;
        }
        else if (width >= 640 && height >= 960)
        {
            //640 x 960 and over
            LabelFontSize = 20;
            BoxFontSize = 20;
            SelectionGridBoxFontSize = 30;
            ButtonFontSize = 40;
            TextAreaFontSize = 20;
            ButtonHeightRatio = 6;
        }
    }

    public static void SetTextStyle(GUIStyle textStyle, Color color)
    {
        textStyle.fontSize = 20;
        textStyle.alignment = TextAnchor.UpperLeft;
        textStyle.wordWrap = true;
        textStyle.padding = new RectOffset(10, 10, 10, 10);
        textStyle.stretchHeight = true;
        textStyle.stretchWidth = false;
        textStyle.normal.textColor = color;
    }

    public static float MenuWidth
    {
        get
        {
            return (Screen.width / 2) + 20;
        }
    }

    public static bool Button(string buttonName)
    {
        return GUILayout.Button(buttonName, GUILayout.Width(Screen.width / 2), GUILayout.Height(Screen.height / ButtonHeightRatio));
    }

    public static void Label(string label)
    {
        GUILayout.Label(label, GUILayout.MinHeight(30f), GUILayout.Width(Screen.width / 4));
    }

    public static void LabelAndTextField(string label, ref string text)
    {
        GUILayout.BeginHorizontal();
        GUILayout.Label(label, GUILayout.MinHeight(30f), GUILayout.Width(Screen.width / 4));
        text = GUILayout.TextField(text, GUILayout.MinHeight(30f), GUILayout.MaxWidth(Screen.width / 4));
        GUILayout.EndHorizontal();
    }

    public static int SelectionGrid(int selected, string[] texts, int xCount, params GUILayoutOption[] options)
    {
        GUI.skin.button.fontSize = SelectionGridBoxFontSize;
        
        selected = GUILayout.SelectionGrid(selected, texts, xCount, options);

        GUI.skin.button.fontSize = ButtonFontSize;

        return selected;
    }

    public static int LabelAndSelectionGrid(string label, int selected, string[] texts, int xCount, params GUILayoutOption[] options)
    {
        GUILayout.BeginHorizontal();
        HSPGUI.Label(label);
        selected = HSPGUI.SelectionGrid(selected, texts, xCount, options);
        GUILayout.EndHorizontal();

        return selected;
    }

    public static void PresetGUI()
    {
        OldLabelFontSize = GUI.skin.label.fontSize;
        OldBoxFontSize = GUI.skin.box.fontSize;
        OldButtonFontSize = GUI.skin.button.fontSize;
        OldTextAreaFontSize = GUI.skin.textArea.fontSize;

        GUI.skin.label.fontSize = LabelFontSize;
        GUI.skin.box.fontSize = BoxFontSize;
        GUI.skin.button.fontSize = ButtonFontSize;
        GUI.skin.textArea.fontSize = TextAreaFontSize;
    }

    public static void RestoreGUI()
    {
        GUI.skin.label.fontSize = OldLabelFontSize;
        GUI.skin.box.fontSize = OldBoxFontSize;
        GUI.skin.button.fontSize = OldButtonFontSize;
        GUI.skin.textArea.fontSize = OldTextAreaFontSize;
    }
}
