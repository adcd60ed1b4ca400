/*
 * Runs timed archery rounds on the server. After StartRound, Update spawns a moving target every
 * targetSpawnTime seconds until roundLength elapses, and targets report hits through AddScore.
 * ResetRange then clears the targets and raises the high score kept in highscore.json. It also
 * gives the first player inside the trigger a keyboard to name the round's score. Players are
 * tracked by XROrigin as they cross the trigger, and labels update on clients through observer
 * RPCs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using FishNet.Connection;
using FishNet.Object;
using FishNet.Object.Synchronizing;
using Unity.XR.CoreUtils;
using UnityEngine;
using System.Linq;
using _PROJECT.Scripts.Bow;
using TMPro;
using UnityEngine.SocialPlatforms.Impl;

public class ArcheryRange : NetworkBehaviour
{
    public TMP_Text highScoreText;
    public TMP_Text timeLeftText;
    public TMP_Text scoreText;
    public Vector3 minRandomOffset = new Vector3(0, -2, -5);
    public Vector3 maxRandomOffset = new Vector3(0, 2, 5);
    public float roundLength = 60f;
    public float targetSpawnTime = 3f;
    
    public Transform targetStartPosition;
    public Transform targetEndPosition;
    
    
    public GameObject targetPrefab;
    
    private List<ArcheryTarget> _targets;
    private readonly List<XROrigin> _presentPlayers = new List<XROrigin>();
    /// <summary>
    /// Round score, synchronised to clients and added to by each hit; cleared at the end of every
    /// round.
    /// </summary>
    [SyncVar] public float _score;
    private float _maxScore;
    private float _roundEndTime;
    private float _nextTargetTime;
    private bool _roundActive;
    private XROrigin _scoredPlayer;
    public StartTarget startTarget;
    public KeyboardManager keyboardManager;

    public override void OnStartServer()
    {
        base.OnStartServer();

        _roundActive = false;

        _targets = new List<ArcheryTarget>();
        _score = 0;
        _maxScore = 0;
        _roundEndTime = 0f;
        _maxScore = LoadScoreFromDisk();
        // Broadcasts the loaded high score ten seconds after server start; OnTriggerEnter also
        // re-sends it on every entry.
        StartCoroutine(DelayedSetHighScoreText(10f));
    }

    private System.Collections.IEnumerator DelayedSetHighScoreText(float delaySeconds)
    {
        yield return new WaitForSeconds(delaySeconds);
        SetHighScoreText($"High Score: {_maxScore}");
    }

    private void OnTriggerEnter(Collider other)
    {
        SetHighScoreText($"High Score: {_maxScore}");
        var player = other.GetComponent<XROrigin>();
        if (player == null || _presentPlayers.Contains(player)) return;
        _presentPlayers.Add(player);
    }

    private void OnTriggerExit(Collider other)
    {
        var player = other.GetComponent<XROrigin>();
        if (player == null) return;
        _presentPlayers.Remove(player);

        // Only the player who was offered the keyboard closes it by leaving the trigger.
        if (player != _scoredPlayer) return;
        {
            keyboardManager.DeActivate();
        }
    }

    public override void OnStopServer()
    {
        base.OnStopServer();
        SaveScoreToDisk(_maxScore);
    }

    private void Update()
    {
        if (!IsServer) return;
        if (!_roundActive) return;
        if (Time.time >= _roundEndTime)
        {
            ResetRange();
            return;
        }

        // Shows whole seconds rounded up, so 12.3 seconds left reads "Time Left: 13".
        SetTimeLeftText($"Time Left: {Math.Ceiling(((_roundEndTime - Time.time) % 60f))}");

        // Because StartRound sets _nextTargetTime to the current time, the first target appears on
        // the first frame of a round.
        if (Time.time >= _nextTargetTime) // timer for spawning targets
        {
            _nextTargetTime = Time.time + targetSpawnTime;
            SpawnTarget();
        }
    }

    private void SpawnTarget()
    {
        if (!IsServer) return;
        // With the default offsets the height is rounded to a whole number from -2 to 2 above the
        // start point, while x and z vary freely.
        var randomPos = 
            (targetStartPosition.position + new Vector3(
                UnityEngine.Random.Range(minRandomOffset.x, maxRandomOffset.x),
                (float)Math.Round(UnityEngine.Random.Range(minRandomOffset.y, maxRandomOffset.y)),
                UnityEngine.Random.Range(minRandomOffset.z, maxRandomOffset.z)));
        var target = SpawnTarget(randomPos);
        _targets.Add(target);
    }

    private ArcheryTarget SpawnTarget(Vector3 randomPos)
    {
        var target = Instantiate(targetPrefab, randomPos, Quaternion.identity);

        // Get the ArcheryTarget component from the instance
        var archeryTarget = target.GetComponent<ArcheryTarget>();

        // Set endPosition before spawning
        archeryTarget.endPosition = targetEndPosition.position;
        archeryTarget.addScore = AddScore;

        // Spawn on the network for all clients
        Spawn(target);
        return archeryTarget;
    }
    
    public void ResetRange()
    {
        if (!IsServer) return;
        // Targets that already destroyed themselves compare equal to null under Unity's object
        // equality and are skipped.
        foreach (var target in _targets.Where(target => target != null))
        {
            Despawn(target.gameObject, DespawnType.Pool);
        }

        _targets = new List<ArcheryTarget>();

        if (_maxScore < _score)
            _maxScore = _score;
        // If nobody is in the trigger, no keyboard is shown and the high score is neither saved
        // nor re-broadcast here.
        if (_presentPlayers.Count > 0)
        {
            var scoredPlayer = _presentPlayers.First();
            var handMenu = scoredPlayer.GetComponentInChildren<Menu>();
            _scoredPlayer = scoredPlayer;
            // The hand menu is hidden, and the Transform returned by updateMenuTransform decides
            // where the keyboard appears.
            handMenu.setCanvasVisibility(false);
            var menuTransform = handMenu.updateMenuTransform();

            keyboardManager.Activate(_score, menuTransform);
            SaveScoreToDisk(_maxScore);
            SetHighScoreText($"High Score: {_maxScore}");
        }

        _score = 0;
        
        startTarget.ShowTarget();

        _roundActive = false;
        SetTimeLeftText("");
    }

    public void StartRound()
    {
        if (!IsServer) return;

        _roundEndTime = Time.time + roundLength;
        _nextTargetTime = Time.time;

        _roundActive = true;
    }

    /// <summary>
    /// distance is the rounded value each target computes from its distance to its end point.
    /// </summary>
    public void AddScore(float distance)
    {
        if (!IsServer) return;

        _score += distance;
        SetScoreText($"Score: {_score}");
    }

    /// <summary>
    /// Called on the server, this runs on observing clients, so every client's label shows the same
    /// text.
    /// </summary>
    [ObserversRpc]
    public void SetHighScoreText(string text)
    {
        highScoreText.text = text;
    }

    [ObserversRpc]
    public void SetScoreText(string text)
    {
        scoreText.text = text;
    }

    [ObserversRpc]
    public void SetTimeLeftText(string text)
    {
        timeLeftText.text = text;
    }
    
    public void SaveScoreToDisk(float highScore)
    {
        var data = new SaveData
        {
            HighScore = highScore
        };

        var json = JsonUtility.ToJson(data);
        // The path is relative, so the file lands in the process's current working directory; an
        // existing file is overwritten.
        File.WriteAllText("highscore.json", json);
    }

    public float LoadScoreFromDisk()
    {
        if (File.Exists("highscore.json"))
        {
            var json = File.ReadAllText("highscore.json");
            var data = JsonUtility.FromJson<SaveData>(json);
            return (data.HighScore);
        }

        return 0f;

    }

    public class SaveData
    {
        public float HighScore;
    }
}
