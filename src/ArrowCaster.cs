using System.Collections;
using System.Collections.Generic;
using FishNet.Connection;
using FishNet.Object;
using UnityEngine;

public class ArrowCaster : NetworkBehaviour
{
    [SerializeField] private LayerMask layerMask = -1;
    [SerializeField] private Transform tip;
    [SerializeField] private float speed = 2000f;
    private readonly float _maxLifeTime = 30f;
    private Vector3 lastPosition = Vector3.zero;
    private float _lifeTime;
    private bool _launched;
    private Rigidbody _rigidbody;
    private Arrow _arrow;
    private RaycastHit _hit;

    private void Awake()
    {
        _rigidbody = GetComponent<Rigidbody>();
        _arrow = GetComponent<Arrow>();
        _launched = false;
    }

    private void Update()
    {
        if (!IsServer) return;
        if (!_launched) return;

        // _lifeTime holds the launch time, not an age. An arrow still spawned 30 seconds after
        // launch goes back to the pool.
        if (Time.time - _lifeTime > _maxLifeTime)
        {
            Despawn(DespawnType.Pool);
        }
    }

    private bool CheckForCollision(out RaycastHit hit)
    {
        // Vector3.zero means there is no earlier sample yet. The first check then sweeps from the
        // tip to itself.
        if (lastPosition == Vector3.zero)
            lastPosition = tip.position;
        var hasHit = Physics.Linecast(lastPosition, tip.position, out hit, layerMask);
        // After a miss, the start moves up to the tip. Each frame's linecast then covers only the
        // path since the last frame, so a fast arrow cannot skip past a thin target. After a hit,
        // the start is kept until the next launch clears it.
        lastPosition = hasHit ? lastPosition : tip.position;
        return hasHit;
    }

    public void LaunchArrow(_PROJECT.Multiplayer.NewBow.TwoHandedBowNotch notch)
    {
        if (!IsServer) return;
        Debug.Log("Launching arrow");
        transform.rotation = Quaternion.LookRotation(notch.GetLaunchDirection());
        Debug.Log("Launching arrow with direction " + notch.GetLaunchDirection());
        Debug.Log("Launching arrow with pull amount " + notch.GetLastKnownPullAmount());
        // Force is the unit aim direction × pull × speed. For example, a pull of 0.5 at speed 2000
        // gives a force of 1000.
        LaunchArrow(notch.GetLaunchDirection().normalized * (notch.GetLastKnownPullAmount() * speed));
    }

    private void LaunchArrow(Vector3 force)
    {
        lastPosition = Vector3.zero;
        _lifeTime = Time.time;
        _launched = true;
        // Ownership is given up and the arrow is detached before physics starts, so the rigidbody
        // no longer follows the holder.
        RemoveOwnership();
        transform.parent = null;
        EnablePhysics();
        ApplyForce(force);
        StartCoroutine(LaunchRoutine());
    }

    private void ApplyForce(Vector3 force)
    {
        _rigidbody.AddForce(force);
    }

    private IEnumerator LaunchRoutine()
    {
        // Re-checks once per frame until the linecast hits, turning the arrow along its flight in
        // the meantime.
        while (!CheckForCollision(out _hit))
        {
            SetDirection();
            yield return null;
        }

        Debug.Log(_hit.transform.name);
        // Physics is switched off so the arrow stays where it struck.
        DisablePhysics();
        CheckForHittable(_hit);
    }

    private void SetDirection()
    {
        // The arrow is aligned to its velocity only while moving faster than 0.5, in any direction.
        // Otherwise it keeps its facing.
        if (_rigidbody.velocity.magnitude > 0.5f)
            transform.forward = _rigidbody.velocity;
    }

    private void DisablePhysics()
    {
        _rigidbody.isKinematic = true;
        _rigidbody.useGravity = false;
    }

    private void EnablePhysics()
    {
        _rigidbody.isKinematic = false;
        _rigidbody.useGravity = true;
    }

    private void CheckForHittable(RaycastHit hit)
    {
        if (!hit.transform.TryGetComponent(out IArrowHittable hittable))
            return;
        hittable.Hit(_arrow);
    }
}
