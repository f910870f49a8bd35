/*
 * Drives a shader-side wipe between a base board and an add-on map by publishing global shader
 * values: an anchor position, a unit axis, and start and end offsets for each surface along that
 * axis. StandardSetting widens both ranges to -100..100. BaseToDlc or DlcToBase then pins one
 * bound of each surface and starts a coroutine that advances a shared offset each frame from
 * StartOffset to EndOffset, moving a matching effect object along the same axis. When the offset
 * reaches EndOffset, the effect is hidden and the caller's callback runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DLevel100Dissolve : MonoBehaviour {
	public GameObject BaseBoard;
	public GameObject DlcMap;
	/// <summary>
	/// Cached in Start, so StandardSetting, BaseToDlc and DlcToBase need Start to have run first.
	/// </summary>
	private Transform _baseBoardTrans;
	private Transform _dlcMapTrans;
	public GameObject BaseToDlcEF;
	public GameObject DlcToBaseEF;
	public float StartOffset;
	public float EndOffset;
	public float Speed;

	/// <summary>
	/// Distance from the anchor along the unit axis, in world units; both coroutines read and
	/// advance this one field.
	/// </summary>
	private float _curOffset;

	// Use this for initialization
	void Start () {
		_baseBoardTrans = BaseBoard.transform;
		_dlcMapTrans = DlcMap.transform;
		BaseToDlcEF.SetActive(false);
		DlcToBaseEF.SetActive(false);

		// 瀑水分界线初始化
		StandardSetting();
	}

	// 基础地图状态设置
	public void StandardSetting() {
		Shader.SetGlobalVector("_AnchorPos", _baseBoardTrans.position);
		Shader.SetGlobalVector("_RightVec", _baseBoardTrans.right.normalized);
		// Both surfaces get the same wide -100..100 range, and each transition later moves one
		// bound of each.
		Shader.SetGlobalFloat("_BoardStartOffset", -100f);
		Shader.SetGlobalFloat("_BoardEndOffset", 100f);
		Shader.SetGlobalFloat("_MapStartOffset", -100f);
		Shader.SetGlobalFloat("_MapEndOffset", 100f);
	}

	// 跳转到DLC地图
	public void BaseToDlc(System.Action callback) {
		Shader.SetGlobalVector("_AnchorPos", _baseBoardTrans.position);
		Shader.SetGlobalVector("_RightVec", _baseBoardTrans.right.normalized);
		Shader.SetGlobalFloat("_BoardEndOffset", 100f);
		Shader.SetGlobalFloat("_MapStartOffset", -100f);
		// The effect is placed at the start offset before activation, so it does not appear at a
		// stale position for one frame.
		_curOffset = StartOffset;

		BaseToDlcEF.transform.position = _baseBoardTrans.position + _curOffset * _baseBoardTrans.right.normalized;
		BaseToDlcEF.SetActive(true);
		StartCoroutine(BaseToDlcCo(callback));
	}

	private IEnumerator BaseToDlcCo(System.Action callback) {
		// Example: StartOffset -2, EndOffset 2 and Speed 1 at 60 fps add about 0.0167 per frame,
		// so the wipe takes about 240 frames (4 s). If Speed is zero or negative, the loop keeps
		// running and the callback is not reached.
		while (_curOffset < EndOffset) {
			_curOffset += Time.deltaTime * Speed;
			Shader.SetGlobalFloat("_BoardStartOffset", _curOffset);
			// The board's start bound and the map's end bound take one value, so the seam between
			// them moves as one line.
			Shader.SetGlobalFloat("_MapEndOffset", _curOffset);
			BaseToDlcEF.transform.position = _baseBoardTrans.position + _baseBoardTrans.right.normalized * _curOffset;
			yield return null;
		}

		BaseToDlcEF.SetActive(false);
		// The callback is invoked with no null check, so callers must pass a delegate.
		callback();
		yield break;
	}

	public void DlcToBase(System.Action callback) {
		Shader.SetGlobalVector("_AnchorPos", _dlcMapTrans.position);
		Shader.SetGlobalVector("_RightVec", _dlcMapTrans.right.normalized);
		Shader.SetGlobalFloat("_MapEndOffset", 100f);
		Shader.SetGlobalFloat("_BoardStartOffset", -100f);
		_curOffset = StartOffset;

		DlcToBaseEF.transform.position = _dlcMapTrans.position + _curOffset * _dlcMapTrans.right.normalized;
		DlcToBaseEF.SetActive(true);
		StartCoroutine(DlcToBaseCo(callback));
	}

	private IEnumerator DlcToBaseCo(System.Action callback) {
		while (_curOffset < EndOffset) {
			_curOffset += Time.deltaTime * Speed;
			// Mirror of BaseToDlcCo: here the board's end bound and the map's start bound follow
			// the offset.
			Shader.SetGlobalFloat("_BoardEndOffset", _curOffset);
			Shader.SetGlobalFloat("_MapStartOffset", _curOffset);
			// The effect moves along the add-on map's axis, from the anchor set in DlcToBase.
			DlcToBaseEF.transform.position = _dlcMapTrans.position + _dlcMapTrans.right.normalized * _curOffset;
			yield return null;
		}

		DlcToBaseEF.SetActive(false);
		callback();
		yield break;
	}

	// Update is called once per frame
	void Update () {
		
	}
}
