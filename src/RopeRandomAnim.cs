using UnityEngine;

/// <summary>
/// ロープのビラビラの開始タイミングをずらす
/// </summary>
public class RopeRandomAnim : MonoBehaviour
{
	// Start is called before the first frame update
	void Start()
	{
		Animator anim = GetComponent<Animator>();
		if (anim)
		{
			anim.speed = Random.Range(0.5f, 0.8f);
			// Random speed and start point keep neighbouring ropes out of step.
			anim.Play("BaseRope", 0, Random.Range(0.0f, 0.75f));
		}
	}
}
