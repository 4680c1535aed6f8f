using UnityEngine;

public class Effect : MonoBehaviour
{
    Animator _ani;

	// Use this for initialization
	void Start () 
	{
        _ani = GetComponent<Animator>();
	}
	
	// Update is called once per frame
	void Update () 
	{
        if (_ani != null)
        {
            // The object is destroyed once layer 0 leaves the "Play" state; without an Animator it
            // is never destroyed here.
            if (!_ani.GetCurrentAnimatorStateInfo(0).IsName("Play"))
            {
                ResourceMgr.DestroyGameObj(gameObject);
            }
        }
	}
}
