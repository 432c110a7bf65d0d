using UnityEngine;

public class MouseFollow : MonoBehaviour
{

    public Camera mouseCamera;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // normalize mouse pos from -1.5 to 1.5
        float x = Mathf.LerpUnclamped(-1.5f, 1.5f, Input.mousePosition.x / Screen.width);
        // The ratio runs from 0 to 1 across the screen, so the result runs from -1.5 to 1.5 and
        // goes beyond that when the pointer is outside the screen.
        float y = Mathf.LerpUnclamped(-1.5f, 1.5f, Input.mousePosition.y / Screen.height);

        transform.localPosition = new Vector3(x, y, 0);
    }
}
