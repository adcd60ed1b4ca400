/*
 * On-screen keyboard for typing a name against a finished round's score. Start wires every button
 * and hides the object. Activate later shows it at a given transform with the score and an empty
 * input. Enter passes a non-empty name and the score to scoreBoard.SaveScore before hiding again.
 * Letters take their text from each key's label, cased by a three-state shift mode that also
 * recases the labels.
 */
using UnityEngine;
using TMPro;
using System.Collections.Generic;
using FishNet.Object;
using UnityEngine.UI;

public class KeyboardManager : NetworkBehaviour
{
    
    [Header("UI References")]
    public TMP_Text nameTextField;
    public TMP_Text scoreTextField;
    /// <summary>
    /// Input stops growing once it reaches this many characters; with 12, the twelfth character is
    /// accepted and later ones ignored.
    /// </summary>
    public int inputTextLimit = 12;
    public Button shiftButton;
    public Button backspaceButton;
    public Button enterButton;
    public Button spaceButton;

    [Header("Letter Buttons")]
    public List<Button> letterButtons;
    public ScoreBoard scoreBoard;

    private string _input = "";
    public string placeHolderText;
    private float _currentScore;
    public enum ShiftMode { Lowercase, NextUppercase, Uppercase }
    private ShiftMode _shiftMode = ShiftMode.Lowercase;

    private void Start()
    {
        foreach (var button in letterButtons)
        {
            // Each loop iteration gets its own button variable, so every listener passes the key
            // it belongs to.
            button.onClick.AddListener(() => OnLetterPressed(button));
        }

        shiftButton.onClick.AddListener(OnShiftPressed);
        backspaceButton.onClick.AddListener(OnBackspacePressed);
        enterButton.onClick.AddListener(OnEnterPressed);
        spaceButton.onClick.AddListener(OnSpacePressed);
        // Hidden right after wiring, so the object has to be active when the scene starts for
        // these listeners to be added.
        gameObject.SetActive(false);
    }

    public void Activate(float score, Transform assignedTransform)
    {
        _currentScore = score;
        _input = "";
        // Shows placeholder text until the first key press overwrites it with the input.
        nameTextField.text = placeHolderText;
        Debug.Log(_currentScore);
        Debug.Log(_currentScore.ToString());
        scoreTextField.text = _currentScore.ToString();
        gameObject.SetActive(true);
        gameObject.transform.position = assignedTransform.position;
        gameObject.transform.rotation = assignedTransform.rotation;
    }

    public void DeActivate()
    {
        gameObject.SetActive(false);
    }
    
    private void addToInput(string newInput)
    {
        if(_input.Length < inputTextLimit)
            _input += newInput;
    }

    private void OnLetterPressed(Button button)
    {
        TMP_Text text = button.GetComponentInChildren<TMP_Text>();
        if (text == null) return;

        string letter = text.text;

        AudioManager.Instance.PlayAttachedInstance(FMODEvents.Instance.LetterEnter, gameObject);
        
        switch (_shiftMode)
        {
            case ShiftMode.Lowercase:
                addToInput(letter.ToLower());
                break;
            case ShiftMode.Uppercase:
                addToInput(letter.ToUpper());
                break;
            // One capital, then back to lowercase, with the key labels recased to match.
            case ShiftMode.NextUppercase:
                addToInput(letter.ToUpper());
                _shiftMode = ShiftMode.Lowercase;
                UpdateKeyLabels();
                break;
        }

        UpdateOutput();
    }

    private void OnShiftPressed()
    {
        AudioManager.Instance.PlayAttachedInstance(FMODEvents.Instance.LetterEnter, gameObject);
        // Each press advances Lowercase to NextUppercase to Uppercase and back to Lowercase.
        _shiftMode = _shiftMode switch
        {
            ShiftMode.Lowercase => ShiftMode.NextUppercase,
            ShiftMode.NextUppercase => ShiftMode.Uppercase,
            ShiftMode.Uppercase => ShiftMode.Lowercase,
            _ => ShiftMode.Lowercase
        };
        UpdateKeyLabels();
    }

    private void OnBackspacePressed()
    {
        AudioManager.Instance.PlayAttachedInstance(FMODEvents.Instance.LetterEnter, gameObject);
        if (_input.Length > 0)
        {
            // Removing the last character leaves the field empty rather than restoring the
            // placeholder.
            _input = _input.Substring(0, _input.Length - 1);
        }
        UpdateOutput();
    }

    private void OnEnterPressed()
    {
        AudioManager.Instance.PlayAttachedInstance(FMODEvents.Instance.Click, gameObject);
        // An empty name is ignored and the keyboard stays open.
        if (_input.Length > 0)
        {

            scoreBoard.SaveScore(_input, _currentScore);
            gameObject.SetActive(false);
        }
    }

    private void OnSpacePressed()
    {
        AudioManager.Instance.PlayAttachedInstance(FMODEvents.Instance.LetterEnter, gameObject);
        addToInput(" ");
        UpdateOutput();
    }

    private void UpdateOutput()
    {
        nameTextField.text = _input;
    }

    private void UpdateKeyLabels()
    {
        foreach (var button in letterButtons)
        {
            TMP_Text text = button.GetComponentInChildren<TMP_Text>();
            if (text == null) continue;

            // Labels show capitals in both NextUppercase and Uppercase modes.
            text.text = _shiftMode == ShiftMode.Lowercase ? text.text.ToLower() : text.text.ToUpper();
        }
    }

}
