using UnityEngine;

public class CameraTest : MonoBehaviour
{
    private GameObject dialog = null;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }
}
