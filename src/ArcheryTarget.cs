/*
 * Server-driven target that slides along x toward endPosition and is destroyed once within 0.1 of
 * it. A hit scores the rounded remaining distance to that point and passes it to the addScore
 * callback. It then spawns a points label and despawns both the arrow and the target.
 */
using System;
using FishNet.Object;
using UnityEngine;

public class ArcheryTarget : NetworkBehaviour, IArrowHittable
{
    public float forwardSpeed = 2f;
    public GameObject pointsText;
    [SyncVar] public Vector3 endPosition;
    public Action<float> addScore;

    private bool _flipDirection;

    private void Awake()
    {
        _flipDirection = UnityEngine.Random.value > 0.5f;
    }

    private void Update()
    {
        if (!IsServer) return;

        var movementAmount = forwardSpeed * Time.deltaTime;
        var startPosition = transform.position;
        if (Math.Abs(startPosition.x - endPosition.x) < 0.1)
        {
            Destroy(gameObject);
        }

        // Only x changes; y and z stay where the target spawned.
        transform.position = Vector3.MoveTowards(startPosition,
            new Vector3(endPosition.x, startPosition.y, startPosition.z), movementAmount);
    }

    public void Hit(Arrow arrow)
    {
        if (!IsServer) return;

        if (arrow == null)
        {
            return;
        }

        var position = transform.position;
        // Earlier hits score more: a target hit 7.6 units from the end point gives 8.
        var score = (float)Math.Round(Vector3.Distance(position, endPosition));

        addScore(score);
        var hitText = Instantiate(pointsText, position, Quaternion.Euler(0, 90, 0));
        hitText.GetComponent<PointsText>().SetPoints(score);

        Spawn(hitText);
        AudioManager.Instance.PlayAttachedInstance(FMODEvents.Instance.UFODestroy, gameObject);
        Despawn(arrow.gameObject, DespawnType.Pool);
        Despawn(gameObject, DespawnType.Pool);
    }
}
