/*
 * Sets this TMP text from an XML file in StreamingAssets chosen by the stored language. It uses
 * the Dialog element whose id attribute equals textID, and reloads it on each enable and language
 * change.
 */
using TMPro;
using System.Xml;
using UnityEngine;
using System.IO;

public class TextTranslate : MonoBehaviour
{
    public string textID; // např. "play"

    private TMP_Text tmp;

    void OnEnable()
    {
        tmp = GetComponent<TMP_Text>();
        LoadText();
        // Removed first, so re-enabling does not subscribe LoadText a second time.
        LanguageManager.OnLanguageChanged -= LoadText;
        LanguageManager.OnLanguageChanged += LoadText;
    }

    void OnDestroy()
    {
        LanguageManager.OnLanguageChanged -= LoadText;
    }

    void LoadText()
    {
        string fileName = LanguageManager.GetLanguage() == 0
            ? "text_cz.xml"
            : "text_en.xml";

        string path = Path.Combine(Application.streamingAssetsPath, fileName);

        if (!File.Exists(path))
        {
            Debug.LogError("XML nenalezen: " + path);
            return;
        }

        XmlDocument doc = new XmlDocument();
        // With no resolver, the parser fetches no external DTDs or entities.
        doc.XmlResolver = null;
        doc.Load(path);

        // The file is read again on every call; the first matching Dialog wins, and the inner text
        // of its Text child is used.
        foreach (XmlNode node in doc.GetElementsByTagName("Dialog"))
        {
            if (node.Attributes["id"].Value == textID)
            {
                tmp.text = node["Text"].InnerText;
                return;
            }
        }

        Debug.LogWarning("Text ID nenalezen: " + textID);
    }
}
