/*
 * Swaps this object's Image sprite between two assigned sprites by the stored language, on each
 * enable and whenever LanguageManager raises its change event.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageTranslate : MonoBehaviour
{
    public Sprite spriteCZ;
    public Sprite spriteEN;

    private Image img;

    void Awake()
    {
        img = GetComponent<Image>();
    }

    void OnEnable()
    {
        ApplySprite();
    }

    void Start()
    {
        LanguageManager.OnLanguageChanged += ApplySprite;
    }

    /// <summary>
    /// Unsubscribes so the static event keeps no handler for a destroyed object.
    /// </summary>
    void OnDestroy()
    {
        LanguageManager.OnLanguageChanged -= ApplySprite;
    }

    void ApplySprite()
    {
        if (LanguageManager.GetLanguage() == 0)
        {
            img.sprite = spriteCZ;   // CZ
        }
        else
        {
            img.sprite = spriteEN;   // EN
        }
    }
}
