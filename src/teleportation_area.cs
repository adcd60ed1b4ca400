using UnityEngine;

/// <summary>
/// An empty component; attaching it adds no behaviour.
/// </summary>
public class teleportation_area : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
