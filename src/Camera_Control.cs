using UnityEngine;

/// <summary>
/// Eases the camera toward Target on x and y while keeping its own z.
/// </summary>
public class Camera_Control : MonoBehaviour
{
    public GameObject Target; //카메라가 따라갈 타겟
    public float SmoothTime; //카메라가 따라가는 부드러움 정도
    //이 변수들은 카메라가 어떻게 부드럽게 움직일지를 결정할때 필요하다.
    float xVelocity;
    /// <summary>
    /// SmoothDamp carries these velocities between frames, so they must persist across calls.
    /// </summary>
    float yVelocity;
    //============================
    public SC_GameManager GameManager;

    // Use this for initialization
    void Start()
    {
        // This overrides any value set in the inspector.
        SmoothTime = 0.3f; //적당히 수줭해 보세요. (하드 코딩일 필요는 없겠죠?^^)
        GameManager = GameObject.Find("Game_Manager").GetComponent<SC_GameManager>();
    }

    // Update is called once per frame
    void Update()
    {
        //SmoothDamp는 3개의 인자를 사용함
        //SmoothDamp(현재값, 목표값, 처음에 시작된 Velocity)
        float yaxis = Mathf.SmoothDamp(transform.position.y, Target.transform.position.y, ref yVelocity, SmoothTime);
        float xaxis = Mathf.SmoothDamp(transform.position.x, Target.transform.position.x, ref xVelocity, SmoothTime);
        transform.position = new Vector3(xaxis, yaxis, transform.position.z);
    }
}
