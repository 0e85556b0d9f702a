/*
 * Animates a pointer that travels toward a target again and again, restarting every two seconds.
 */
using UnityEngine;

public class UINavHelper : MonoBehaviour {

    float lifeTime = 0f;

    float POINTERTIME = 2f;
    Vector2 uiTarget;

    bool isUiTarget;

    public void Init(Vector2 _target, bool _isUiTarget) {
        gameObject.SetActive(true);
        lifeTime = 0f;
        uiTarget = _target;
        isUiTarget = _isUiTarget;
    }

    public void Update() {
        lifeTime += Time.deltaTime;
        Vector2 targetScreenPos;
        if (isUiTarget)
            targetScreenPos = uiTarget;
        else
            targetScreenPos = (Vector2)Camera.main.WorldToScreenPoint(uiTarget);
        // lifeTime modulo two seconds gives a looping fraction from 0 to 1, so at 3 seconds the
        // pointer is halfway. On a gamepad it starts from the screen origin, and with a mouse it
        // starts from the cursor.
        if (SingletonTemplate<ControllerEngine>.instance.activeControllerType[0] == ControllerEngine.CONTROL_TYPE.GAMEPAD) {
            transform.position = Vector3.Lerp(Vector2.zero, targetScreenPos, (lifeTime % POINTERTIME) / POINTERTIME);
        } else {
            transform.position = Vector3.Lerp(Input.mousePosition, targetScreenPos, (lifeTime % POINTERTIME) / POINTERTIME);
        }
    }
}
