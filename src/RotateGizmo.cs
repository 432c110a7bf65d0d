/*
 * Lets the user drag this gizmo to change one hand muscle of the gesture being edited.
 * OnPointerDown stores the gizmo's up direction and the mouse position; then Update turns mouse
 * movement along that direction into a change of the muscle value in GestureEdit, until the left
 * button is released.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class RotateGizmo : MonoBehaviour, IPointerDownHandler
{
    public HumanBodyBones bodyBone;
    public int dof;

    bool pointerDown;
    Vector2 directionVector;
    Vector2 lastMousePosition;

    int muscle;

    HandPoseManager poseManager;
    GestureEdit gestureEdit;

    bool rotationSet = false;
    Transform boneTransform;

    UnityEngine.UI.Slider slider;

    public void OnPointerDown(PointerEventData eventData)
    {
        if (eventData.button == PointerEventData.InputButton.Left)
        {
            pointerDown = true;
            directionVector = transform.up;
            lastMousePosition = eventData.position;
        }
    }

    // Use this for initialization
    void Start()
    {       
        muscle = HumanTrait.MuscleFromBone((int)bodyBone, dof);
        poseManager = FindObjectOfType<HandPoseManager>();
        boneTransform = poseManager.GetBone(bodyBone);
        gestureEdit = FindObjectOfType<GestureEdit>();
        rotationSet = false;
        slider = GetComponentInChildren<UnityEngine.UI.Slider>();
    }

    // Update is called once per frame
    void Update()
    {
        if(pointerDown)
        {
            if(!Input.GetMouseButton(0))
            {
                pointerDown = false;
                return;
            }
            Vector2 mousePos = Input.mousePosition;

            // Movement against the direction lowers the value; e.g. with up pointing straight up,
            // a 60-pixel upward drag adds 2.
            float shift = Vector2.Dot(mousePos - lastMousePosition, directionVector) / 30f;

            gestureEdit.SetGestureMuscle(muscle - 55, gestureEdit.GetGestureMuscle(muscle - 55) + shift);

            lastMousePosition = mousePos;
        }
    }

    public void SetValueHor(float value)
    {
        // Sets the value directly, using the same muscle - 55 index as the drag.
        gestureEdit.SetGestureMuscle(muscle - 55, value);
    }
}
