using FishNet.Object;
using TMPro;
using UnityEngine;

/// <summary>
/// Floating points shown where a target was hit; the server removes it after lifeTime seconds.
/// </summary>
public class PointsText : NetworkBehaviour
{
    public TMP_Text text;
    public float lifeTime = 2f;

    public override void OnStartServer()
    {
        base.OnStartServer();
        Invoke(nameof(RemoveText), lifeTime);
    }

    public void SetPoints(float points)
    {
        text.text = points.ToString();
    }

    private void RemoveText()
    {
        Despawn();
    }
}
