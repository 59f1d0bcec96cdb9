// Stand-in for Unity's NavMeshAgent, not Unity itself: with no nav mesh, it walks straight toward
// its destination over the ground, at its speed.
namespace UnityEngine.AI;

public class NavMeshAgent : MonoBehaviour
{
    public float speed = 3.5f;
    Vector3? destination;

    public void SetDestination(Vector3 target) => destination = target;

    void Update()
    {
        Vector3 way = (destination ?? transform.position) - transform.position;
        way.y = 0;
        float step = speed * Time.deltaTime;
        transform.position += way.magnitude <= step ? way : way.normalized * step;
    }
}
