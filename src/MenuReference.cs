using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Only holds the list of teleport buttons; this class has no behaviour of its own.
/// </summary>
public class MenuReference : MonoBehaviour
{
    public List<MenuTeleportButton> buttons;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
