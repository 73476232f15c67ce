// Stand-in for Unity's Input, WWWForm, TextAsset, AndroidJavaObject, RectTransformUtility and inspector attributes (Unity is not available here): no input, readable form fields, text assets, no Java, screen mapping through the camera.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>There is no mouse or touch here.</summary>
    public static class Input
    {
        public static bool GetMouseButtonDown(int button)
        {
            return false;
        }
    }

    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();

        /// <summary>The fields as an application/x-www-form-urlencoded body.</summary>
        public byte[] data
        {
            get
            {
                System.Text.StringBuilder body = new System.Text.StringBuilder();
                foreach (KeyValuePair<string, string> f in m_Fields)
                {
                    if (body.Length > 0)
                    {
                        body.Append('&');
                    }
                    body.Append(Uri.EscapeDataString(f.Key)).Append('=').Append(Uri.EscapeDataString(f.Value ?? string.Empty));
                }
                return System.Text.Encoding.UTF8.GetBytes(body.ToString());
            }
        }

        public void AddField(string fieldName, string value)
        {
            m_Fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }

        public void AddField(string fieldName, int i)
        {
            AddField(fieldName, i.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }
    }

    public class TextAsset : Object
    {
        readonly string m_Text;

        public TextAsset(string text)
        {
            m_Text = text;
        }

        public string text
        {
            get { return m_Text; }
        }

        public override string ToString()
        {
            return m_Text;
        }
    }

    /// <summary>A handle to a Java object; there is no Java VM here, so calls do nothing.</summary>
    public class AndroidJavaObject : IDisposable
    {
        public void Call(string methodName, params object[] args)
        {
        }

        public void Dispose()
        {
        }
    }

    public static class RectTransformUtility
    {
        /// <summary>World to screen pixels through the camera (the screen centre without one).</summary>
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            if (cam == null)
            {
                return new Vector2(worldPoint.x, worldPoint.y);
            }
            return cam.WorldToScreenPoint(worldPoint);
        }

        /// <summary>Screen point to a point in the rectangle's local space, through the camera; always true.</summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 world = cam == null ? new Vector3(screenPoint.x, screenPoint.y, 0f) : cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, 0f));
            localPoint = rect.InverseTransformPoint(world);
            return true;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class ContextMenu : Attribute
    {
        public ContextMenu(string itemName)
        {
        }
    }
}
