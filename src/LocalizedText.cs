using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A TextMesh whose text is a localization string (key in table). Autoalign wraps it into its
/// box: to width, and scaled down to fit height when a height is given.
/// </summary>
public class LocalizedText : GameElement
{
    [SerializeField] private string m_key;
    [SerializeField] private string m_table;
    [SerializeField] private float m_width;
    [SerializeField] private float m_height;

    public static LocalizedText Create(string key, string table)
    {
        GameObject textObject = new GameObject(key);
        textObject.AddComponent<TextMesh>();
        LocalizedText text = textObject.AddComponent<LocalizedText>();
        text.m_key = key;
        text.m_table = table;
        text.Build();
        return text;
    }

    public void Build()
    {
        this.GetComponent<TextMesh>().text = Localization.GetString(this.m_key, this.m_table);
    }

    public void Autoalign()
    {
        if (this.m_width > 0f)
        {
            TextMeshExtensions.AlignWords(this.GetComponent<TextMesh>(), this.m_width, this.m_height);
        }
    }
}
