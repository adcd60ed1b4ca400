using UnityEngine;

public class DontDestroy : MonoBehaviour{
    // dont destroy the object when loading scene
    void Awake(){
        // Keeps this object alive across scene loads. Unity applies this only to root objects.
        DontDestroyOnLoad(gameObject);
    }
}
