/*
 * Counts collected objects against a fixed total of 8: Awake zeroes the count, Start shows 0/8,
 * and addTotal increments it and redraws.
 */
using TMPro;
using UnityEngine;

public class TreasureHunt : MonoBehaviour
{
    public TMP_Text collectedText;
    private int totalCollected;

    void Awake()
    {
        totalCollected = 0;
    }

    void Start()
    {
        collectedText.text = totalCollected + "/8 objects collected";
    }

    public void addTotal()
    {
        totalCollected += 1;
        collectedText.text = totalCollected + "/8 objects collected";
    }
}
