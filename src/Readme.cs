using System;
using UnityEngine;

// ReSharper disable once CheckNamespace
/// <summary>
/// Holds data only; nothing in this class reads or checks these fields.
/// </summary>
public class Readme : ScriptableObject
{
    public Texture2D icon;
    public string title;
    public Section[] sections;
    public bool loadedLayout;

    [Serializable]
    public class Section
    {
        public string heading, text, linkText, url;
    }
}
