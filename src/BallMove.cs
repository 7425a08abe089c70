/*
 * Turns mouse or touch drags into ball velocity on the XZ plane and spins the visible ball mesh so
 * it looks like it is rolling. Each frame the pointer movement is smoothed into
 * currentDragVector3. In the Start state, the first large enough drag starts the game through
 * UIManager. Only in InGame does the drag drive the Rigidbody. Reset and Revive put the ball back
 * at the origin. Revive also hides nearby Item obstacles and places helpBox in front of the ball.
 */
using UnityEngine;

public class BallMove : SingletonBehaviour<BallMove>
{
    private Vector3 lastMousePos;

    private Vector3 currentMousePos;
    //当前拖动的vector3 方向
    private Vector3 currentDragVector3;

    private Vector3 targetDragVector3;


    //移动速度
    public float moveSpeed;
    public float maxSpeed;

    public Rigidbody bowlingBall;

    public Transform rendererBall;

    private Quaternion rendererBallInitRot;

    public float autoRotSpeed;

    public float rollRotSpeed;

    public GameObject helpBox;

    public GameObject intro;

    private void Start()
    {
        rendererBallInitRot = rendererBall.rotation;
        // Multiplies by the screen's width-to-height ratio divided by 1125/2436, so a screen with
        // exactly that ratio keeps the Inspector value; a 1080x1920 screen gives a factor of about
        // 1.218.
        moveSpeed = moveSpeed * Screen.width * 2436 / Screen.height / 1125;
    }

    public void Reset()
    {
        transform.position = new Vector3(0, 0.5f, 0);
        rendererBall.rotation = rendererBallInitRot;
        bowlingBall.velocity = Vector3.zero;

        intro.SetActive(true);

        helpBox.SetActive(false);
    }

    public void Revive()
    {
        transform.position = new Vector3(0, 0.5f, 0);
        rendererBall.rotation = rendererBallInitRot;
        bowlingBall.velocity = Vector3.zero;

        intro.SetActive(true);

        // Hides every Item within radius 3 of the origin, so the revived ball does not restart
        // touching an obstacle.
        ClearPos(Vector3.zero, 3);

        Vector3 boxPos = new Vector3(0, 1.5f, 1.5f);

        helpBox.transform.position = boxPos;
        helpBox.transform.rotation = Quaternion.identity;

        helpBox.SetActive(true);

        helpBox.GetComponent<Rigidbody>().velocity = Vector3.zero;
    }

    public void EndBallMove()
    {
        bowlingBall.velocity = Vector3.zero;
    }
    
    private void Update()
    {
        if (UIManager.gameState == UIManager.GameState.Blank)
        {
            return;
        }
        // A threshold of 0.1 on the squared length means the smoothed drag must exceed about 0.32
        // pixels per frame to start play.
        if (UIManager.gameState == UIManager.GameState.Start && currentDragVector3.sqrMagnitude > 0.1f)
        {
            UIManager.Instance.StartGame();
            intro.SetActive(false);
        }


        if (Input.GetMouseButton(0)) //当鼠标按下的时候
        {
            // Resetting lastMousePos on the press frame makes the first delta zero instead of a
            // jump from where the last touch ended.
            if (Input.GetMouseButtonDown(0)) //当鼠标开始按下的时候
            {
                lastMousePos = Input.mousePosition; //将当前鼠标坐标值赋给 lastMousePos
                currentDragVector3 = Vector3.zero;
            }
            currentMousePos = Input.mousePosition; //将当前鼠标的坐标值赋给  currentMousePos

            //计算出目标移动值  鼠标下一帧和上一帧的差值
            targetDragVector3 = currentMousePos - lastMousePos;
            lastMousePos = currentMousePos;

            //使用 Lerp 平滑插值 让移动的大小平滑起来
            currentDragVector3 = Vector3.Lerp(currentDragVector3, targetDragVector3, 0.1f);

            //计算出当前向量我们移动实体对象
            if (UIManager.gameState != UIManager.GameState.InGame)
            {
                return;
            }

            // Screen y maps to world z, so dragging up pushes the ball forward; ClampMagnitude
            // then caps the speed at maxSpeed.
            bowlingBall.velocity = new Vector3(currentDragVector3.x, 0, currentDragVector3.y) * moveSpeed;
            bowlingBall.velocity = Vector3.ClampMagnitude(bowlingBall.velocity, maxSpeed);
        }
        else
        {
            // With no input, velocity keeps 99% of its value each frame, so the ball slows down
            // gradually.
            bowlingBall.velocity = Vector3.Lerp(bowlingBall.velocity, Vector3.zero, 0.01f);
        }

        if (UIManager.gameState == UIManager.GameState.InGame || UIManager.gameState == UIManager.GameState.Pass)
        {
            // Forward speed plus the constant autoRotSpeed spins rendererBall about world X, and
            // sideways speed tilts it about Z.
            rendererBall.Rotate(bowlingBall.velocity.z * rollRotSpeed + autoRotSpeed, 0, -bowlingBall.velocity.x * rollRotSpeed, Space.World);
        }

        if (UIManager.gameState == UIManager.GameState.Pass || UIManager.gameState == UIManager.GameState.Revive)
        {
            // Clearing the drag in Pass and Revive keeps a leftover value from starting the game
            // as soon as the state returns to Start.
            currentDragVector3 = Vector3.zero;
        }
    }

    public void ClearPos(Vector3 pos, float radius)
    {
        Collider[] cols = Physics.OverlapSphere(pos, radius);
        if (cols != null)
        {
            for(var i = 0; i < cols.Length; i++)
            {
                // Only colliders that carry an Item component are hidden; the floor and other
                // objects in the sphere stay.
                if (cols[i].GetComponent<Item>())
                {
                    cols[i].gameObject.SetActive(false);
                }
            }
        }
    }
}
