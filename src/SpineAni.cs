/*
 * Wraps a Spine skeleton animation. Start subscribes to the animation state's event, start and end
 * callbacks; Init stores the attack callback and attaches the weapon sprite. SetAnimation drives
 * track 0. An "attack" animation event invokes the stored callback, so Init must have run before
 * such an event fires.
 */
using UnityEngine;
using Spine;



public class SpineAni : MonoBehaviour
{
	#region Field
	public	Spine.Unity.SkeletonAnimation	_ani;
	public	MeshRenderer	_renderer;

	private string			_currAniName	= string.Empty;
	private VoidCallback	_attackEventCb	= null;
	#endregion

	#region MonoBehavior Methods
	private void Start() {
		// アニメーションコールバック登録
		_ani.state.Event	+= HandleEvent;
		_ani.state.Start	+= StartAnimation;
		_ani.state.End		+= EndAnimation;
	}
	#endregion

	#region Properies
	public int SortingOrder {
		get { return _renderer.sortingOrder; }
		set { _renderer.sortingOrder = value; }
	}

	/// <summary>
	/// Reads the current entry on track 0; true until that entry reports completion.
	/// </summary>
	public bool IsPlaying {
		get {
			return !_ani.state.GetCurrent(0).IsComplete;
		}
	}
	#endregion

	#region Public Methods
	// 初期化
	public void Init(VoidCallback attackEventCb, string weaponSpPath, int spineSlotIdx)
	{
		_attackEventCb		= attackEventCb;

		ApplyParts(weaponSpPath, spineSlotIdx);
	}

	public void SetAnimation(string name, bool loop, float speed) {
		// Repeating the current name does nothing, so calling SetAnimation("attack", …) twice in a
		// row neither restarts the animation nor changes its speed.
		if (name == _currAniName) return;

		var		track	= _ani.state.SetAnimation(0, name, loop);
				// timeScale multiplies playback speed; a value of 2 plays twice as fast.
				track.timeScale = speed;
		_currAniName	= name;
	}

	public void SetPause(bool pause)
	{
		var renderer = _ani.GetComponent<Spine.Unity.SkeletonRenderer>();
		// Pausing marks the renderer invalid, which stops it rebuilding the mesh until it is
		// unpaused.
		renderer.valid = !pause;
	}

	
	public void SetAttachment(string slotName, string attachmentName) {
		_ani.skeleton.SetAttachment(slotName, attachmentName);
	}

	
	public void SetSkin(string skinName) {
		_ani.skeleton.SetSkin(skinName);
	}
	#endregion

	#region Private Methods
	private void StartAnimation(TrackEntry entry)
	{
	}

	private void EndAnimation(TrackEntry entry)
	{
	}

	private void HandleEvent (TrackEntry entry, Spine.Event e) {
		if (e.Data.Name == "attack") {
			_attackEventCb();
		}
	}
	#endregion

	#region Public Methods
	/// <summary>
	/// Adds the weapon sprite, loaded from Resources, as an attachment for the "weapon" slot and
	/// shows it. Then it clears the attachment of every slot in the spine slot data's remove list,
	/// hiding those parts.
	/// </summary>
	public void ApplyParts(string weaponSpPath, int spineSlotIdx)
	{
		var			renderer	= _ani.GetComponent<Spine.Unity.SkeletonRenderer>();
		Sprite		sp			= Resources.Load<Sprite>(weaponSpPath);

		Spine.Unity.Modules.SpriteAttachmentExtensions.AddUnitySprite(renderer.skeleton.Data, "weapon", sp, "", "Spine/Skeleton", true);
		SetAttachment("weapon", sp.name);

		// kInvalidValue means the weapon only; no parts are removed.
		if (spineSlotIdx == ConstHelper.kInvalidValue) return;

		Res.SpineSlot	sData	= DontDestroySingleton<ResourceMgr>.Instance.spineSlotLoader.GetData(spineSlotIdx);
		int removeSlotsSize		= sData._removeSlots.Count;

		for (int i = 0; i < removeSlotsSize; i++)
		{
			Spine.Slot slot = renderer.Skeleton.FindSlot(sData._removeSlots[i]);
			slot.Attachment = null;
		}
	}
	#endregion
}
