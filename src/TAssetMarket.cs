/*
 * Holds prefab and sprite lists as a single instance kept across scene loads.
 */
using System.Collections.Generic;
using UnityEngine;

public class TAssetMarket : MonoBehaviour
{
	private static TAssetMarket _instance = null;

	public List<GameObject> PawnModels = new List<GameObject>();
	public List<GameObject> CowryModels = new List<GameObject>();
    public List<Sprite> Emojis = new List<Sprite>();

	public static TAssetMarket Instance
	{
		get
		{
			// The lazy lookup lets callers use Instance before this object's Awake has run, or
			// after the field was cleared.
			if (_instance == null)
			{
				_instance = GameObject.FindObjectOfType<TAssetMarket>();
			}

			return _instance;
		}
	}

	private void Awake()
	{
		if (_instance == null)
		{
			_instance = this;
		}
		else if (_instance != this)
		{
			// Only the instance persists across scene loads; a copy that a reloaded scene brings
			// is destroyed.
			Destroy(this.gameObject);
			return;
		}

		DontDestroyOnLoad(this.gameObject);
	}

	private void OnDestroy()
	{
		// Only the kept instance clears the field, so destroying a duplicate leaves the reference
		// in place.
		if (_instance == this)
		{
			_instance = null;
		}
	}
}
