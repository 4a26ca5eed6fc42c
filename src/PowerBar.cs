/*
 * Converts its anchored UI position into a world point, spawns a ball prefab there on Awake, and
 * lets the left and right arrow keys change a fill bar.
 */
using UnityEngine;
using UnityEngine.UI;

public class PowerBar : MonoBehaviour {
    public Image powerBar;
    float power;
    float powerMax;
    void Start() {
    }

    void Update() {
        if (Input.GetKey(KeyCode.RightArrow)) {
            // Each frame a key is held moves power by 1 out of a powerMax of 100, so holding right
            // for 50 frames gives a fill of 0.5.
            power += 1f;
            powerBar.fillAmount = power / powerMax;
        }
        if (Input.GetKey(KeyCode.LeftArrow)) {
            power -= 1f;
            powerBar.fillAmount = power / powerMax;
        }
    }
    public Vector3 position;
    RectTransform rectTrans;
    public GameObject ballPrefaps;
    private void Awake() {
        rectTrans = GetComponent<RectTransform>();
        // Adding half the camera's pixel size treats the anchored position as a pixel offset from
        // the screen centre.
        float screenY = rectTrans.anchoredPosition.y + Camera.main.pixelHeight / 2;
        float screenX = rectTrans.anchoredPosition.x + Camera.main.pixelWidth / 2;
        position = Camera.main.ScreenToWorldPoint(new Vector2(screenX, screenY));
        var ball = Instantiate(ballPrefaps, position, Quaternion.identity);

        ball.name = "aaaaaaaa";
        powerMax = 100f;
        power = 0f;
        powerBar.fillAmount = power / powerMax;
    }
}
