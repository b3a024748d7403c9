/*
 * Mirrors every Unity log message into an on-screen IMGUI console window a quarter of the screen
 * tall. Awake hooks the global log callback, which appends each message to a list. OnGUI redraws
 * that list in a scroll view with Clear, Close and Collapse controls. Closing only stops drawing:
 * messages keep accumulating, and the next error or exception reopens the window.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

//打印到屏幕上
public class LogToScreen : MonoBehaviour
{
    /// <summary>
    /// Recomputed in Awake so it uses the screen size when the component starts.
    /// </summary>
    static Rect windowRect = new Rect(0, 0, Screen.width, Screen.height / 4);

    // Visual elements:
    static readonly GUIContent clearLabel = new GUIContent("Clear", "Clear the contents of the console.");
    static readonly GUIContent collapseLabel = new GUIContent("Collapse", "Hide repeated messages.");
    static readonly GUIContent closeLabel = new GUIContent("Close", "Hide Consolo.");

    // Visual elements style:
    Dictionary<LogType, Color> logTypeColors = new Dictionary<LogType, Color>()
    {
    { LogType.Assert, Color.white },
    { LogType.Error, Color.red },
    { LogType.Exception, Color.red },
    { LogType.Log, Color.white },
    { LogType.Warning, Color.yellow },
    };

    // Visual elements data:
    struct Log
    {
        public string message;
        public string stackTrace;
        public LogType type;
    }
    List<Log> logs = new List<Log>();
    Vector2 scrollPosition;
    bool collapse;
    public bool m_DrawWindow = true;

    void Awake()
    {
        Application.logMessageReceived += HandleLog;
        windowRect = new Rect(0, 0, Screen.width, Screen.height / 4);
    }

    void OnDestroy()
    {
        Application.logMessageReceived -= HandleLog;
    }

    // Draw the visual elements:
    void OnGUI()
    {
        // These settings change the shared skin, so they affect every IMGUI control drawn
        // afterwards, not only this window.
        GUI.skin.label.fontSize = 30;
        GUI.skin.toggle.fixedWidth = 200;
        GUI.skin.toggle.fontSize = GUI.skin.button.fontSize = 40;
        GUI.skin.verticalScrollbar.fixedWidth = GUI.skin.verticalScrollbarThumb.fixedWidth = 50;
        GUI.skin.horizontalScrollbar.fixedHeight = GUI.skin.horizontalScrollbarThumb.fixedHeight = 50;
        if (m_DrawWindow)
        {
            // Window id 1; the returned rect is stored so the layout's size carries over to the
            // next frame.
            windowRect = GUILayout.Window(1, windowRect, DrawConsoleWindow, "Console");
        }
    }

    void DrawConsoleWindow(int windowID)
    {
        DrawLogsList();
        DrawToolbar();
    }

    void DrawLogsList()
    {
        scrollPosition = GUILayout.BeginScrollView(scrollPosition);
        for (int i = 0; i < logs.Count; i++)
        {
            Log log = logs[i];
            // Do not show repeated messages if (collapse):
            if (collapse && i > 0)
            {
                string previousMessage = logs[i - 1].message;
                if (log.message == previousMessage)
                {
                    continue;
                }
            }
            // Draw the log entry:
            GUI.skin.label.normal.textColor = logTypeColors[log.type];
            // Only errors include the stack trace; exceptions show the message alone.
            if (log.type == LogType.Error)
            {
                GUILayout.Label(log.message + "\n" + log.stackTrace);
            }
            else
            {
                GUILayout.Label(log.message);
            }
        }
        GUILayout.EndScrollView();
    }

    void DrawToolbar()
    {
        GUILayout.BeginHorizontal();
        // Clear button:
        if (GUILayout.Button(clearLabel))
        {
            // Drops all stored entries; otherwise the list grows with every message.
            logs.Clear();
        }

        if (GUILayout.Button(closeLabel))
        {
            m_DrawWindow = false;
        }

        // Collapse toggle:
        collapse = GUILayout.Toggle(collapse, collapseLabel);
        GUILayout.EndHorizontal();
    }

    // Capture debug.log output:
    void HandleLog(string message, string stackTrace, LogType type)
    {
        if (!m_DrawWindow)
        {
            if (type == LogType.Exception || type == LogType.Error)
            {
                m_DrawWindow = true;
            }
        }
        Log log;
        log.message = message;
        log.stackTrace = stackTrace;
        log.type = type;
        // Entries are stored even while the window is closed.
        logs.Add(log);
    }
}
