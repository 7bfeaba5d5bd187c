using UnityEngine;

//ゲームのメインループ

public class GameMainFlow : MonoBehaviour
{
    public static GameMainFlow I
    {
        get;
        private set;
    } = null;


    private void Awake()
    {
        // A duplicate removes only this component, not its GameObject.
        if (I != null)
        {
            Destroy(this);
            return;
        }

        I = this;
    }

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
