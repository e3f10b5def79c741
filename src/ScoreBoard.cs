/*
 * Shows the score just reached in endless mode and a persistent top-ten table of names and scores,
 * stored in PlayerPrefs under Name_i and Score_i. On the first run the table is seeded from the
 * texts already set in the scene; after that it is loaded from PlayerPrefs on each enable. A name
 * submitted by input end-edit or by button inserts the score in rank order, drops the last entry,
 * saves, and redraws the texts.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ScoreBoard : MonoBehaviour
{
    public GameObject AddScoreEndlessObject;
    private AddScoreEndless addScoreEndless;

    public GameObject Pole;

    public TMP_Text YourScore;
    public TMP_Text ShowScore;

    public TMP_InputField NameInput;

    public TMP_Text[] NameTexts;
    public TMP_Text[] ScoreTexts;

    private int currentScore;
    private const int MaxEntries = 10;

    void OnEnable()
    {
        addScoreEndless = AddScoreEndlessObject.GetComponent<AddScoreEndless>();
        currentScore = addScoreEndless.score;
        YourScore.text = currentScore.ToString();
        ShowScore.text = currentScore.ToString();

        InitializeTableIfNeeded();
        LoadTable();
        // Paired with the RemoveListener in OnDisable so repeated enables add no second listener.
        NameInput.onEndEdit.AddListener(SubmitName);
    }

    void OnDisable()
    {
        NameInput.onEndEdit.RemoveListener(SubmitName);
    }

    private void SubmitName(string playerName)
    {
        if (string.IsNullOrWhiteSpace(playerName)) return;

        AddNewScore(playerName, currentScore);

        NameInput.text = "";
        NameInput.DeactivateInputField();

        if (Pole != null)
            Pole.SetActive(false);
    }

    private void AddNewScore(string playerName, int score)
    {
        List<string> names = new List<string>();
        List<int> scores = new List<int>();

        for (int i = 0; i < MaxEntries; i++)
        {
            names.Add(PlayerPrefs.GetString("Name_" + i, ""));
            scores.Add(PlayerPrefs.GetInt("Score_" + i, 0));
        }

        // A score not above the tenth entry, including a tie, leaves the table unchanged.
        if (score <= scores[9])
            return;

        int insertIndex = 9;

        // The first entry strictly lower wins, so a new score goes below equal ones: with
        // 90,80,70,60,50,40 at the top, a score of 45 gets index 5, ahead of 40.
        for (int i = 0; i < MaxEntries; i++)
        {
            if (score > scores[i])
            {
                insertIndex = i;
                break;
            }
        }

        // Shifts entries down from the insert point; the old tenth entry is overwritten and lost.
        for (int i = 9; i > insertIndex; i--)
        {
            names[i] = names[i - 1];
            scores[i] = scores[i - 1];
        }

        names[insertIndex] = playerName;
        scores[insertIndex] = score;

        SaveAndRefresh(names, scores);
    }

    private void LoadTable()
    {
        for (int i = 0; i < MaxEntries; i++)
        {
            NameTexts[i].text = PlayerPrefs.GetString("Name_" + i, "---");
            ScoreTexts[i].text = PlayerPrefs.GetInt("Score_" + i, 0).ToString();
        }
    }

    private void InitializeTableIfNeeded()
    {
        if (PlayerPrefs.GetInt("ScoreboardInitialized", 0) == 1)
            return;

        for (int i = 0; i < MaxEntries; i++)
        {
            // Copies whatever the scene's text fields hold; a score text that does not parse is
            // stored as 0.
            PlayerPrefs.SetString("Name_" + i, NameTexts[i].text);
            int score = 0;
            int.TryParse(ScoreTexts[i].text, out score);
            PlayerPrefs.SetInt("Score_" + i, score);
        }

        PlayerPrefs.SetInt("ScoreboardInitialized", 1);
        PlayerPrefs.Save();
    }

    private void SaveAndRefresh(List<string> names, List<int> scores)
    {
        for (int i = 0; i < MaxEntries; i++)
        {
            PlayerPrefs.SetString("Name_" + i, names[i]);
            PlayerPrefs.SetInt("Score_" + i, scores[i]);

            NameTexts[i].text = names[i];
            ScoreTexts[i].text = scores[i].ToString();
        }

        PlayerPrefs.Save();
    }

    public void SubmitNameFromButton()
    {
        SubmitName(NameInput.text);
    }
}
