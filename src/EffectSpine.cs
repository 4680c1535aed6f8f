/*
 * Plays one Spine animation once on track 0 at ConstHelper.kAniSpeed, then removes its GameObject
 * through ResourceMgr when the animation ends. aniName must be set before Start runs, because
 * Start reads it.
 */
using UnityEngine;
using Spine.Unity;
using Spine;

public class EffectSpine : MonoBehaviour
{
    public SkeletonAnimation _ani;
    public MeshRenderer _renderer;

    public string aniName { get; set; }

    // Use this for initialization
    void Start () 
	{
         _ani.state.Start += StartAnimation;
        _ani.state.End += EndAnimation;

        TrackEntry entry =  _ani.state.SetAnimation(0, aniName, false);
        entry.timeScale = ConstHelper.kAniSpeed;
    }

    public int SortingOrder
    {
        get { return _renderer.sortingOrder; }
        set { _renderer.sortingOrder = value; }
    }

    public bool IsPlaying
    {
        // Reads the entry that Start placed on track 0.
        get { return !_ani.state.GetCurrent(0).IsComplete; }
    }
    // Update is called once per frame
    void Update () 
	{
        // Polling each frame ends the effect even without the End event that Start subscribed.
        if (IsPlaying == false)
        {
            EndAnimation(null);
        }
    }

    void StartAnimation (TrackEntry entry)
    {
    }

    void EndAnimation (TrackEntry entry)
    {
        ResourceMgr.DestroyGameObj(gameObject);      
    }
}
