using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

/// <summary>
/// Lists every saved name with its score, highest score first.
/// </summary>
public class ScoreBoard : MonoBehaviour
{
    public TMP_Text scoreText;

    private readonly List<(string name, float score)> _scores = new List<(string name, float score)>();

    public void SaveScore(string name, float score)
    {
        _scores.Add((name, score));
        scoreText.text = string.Join("\n", _scores.OrderByDescending(s => s.score).Select(s => $"{s.name}: {s.score}"));
    }
}
