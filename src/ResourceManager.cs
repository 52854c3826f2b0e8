/*
 * Builds a name-keyed sprite cache from the serialized sprite arrays at Start and serves lookups
 * from it. GetSprite rewrites pack item codes to pack names, then falls back to a default or
 * rank-based placeholder sprite, and GetAvatar reuses it. GetSKUFromItemName maps item codes, and
 * for one code a quantity, to SKU strings.
 */
using System.Collections.Generic;
using UnityEngine;

public class ResourceManager : SingletonMonoBehaviour<ResourceManager>
{
	/// <summary>
	/// Filled only in Start; before then every GetSprite lookup misses and returns null.
	/// </summary>
	private Dictionary<string, Sprite> loadedSprites = new Dictionary<string, Sprite>();

	public Sprite[] tp1;
	public Sprite[] tp2;	
	public Sprite[] tp3;
	public Sprite[] tp4;

	public Sprite[] tp7;
	public Sprite[] tp8;
	public Sprite[] tp9;
	public Sprite[] tp10;
	public Sprite[] tp11;
	public Sprite[] tp12;


	private static Dictionary<string, int> lv;
	private static Dictionary<string, int> lw;

	/// <summary>
	/// Arrays are loaded in this order; if one add throws, the later arrays stay unloaded.
	/// </summary>
	private void Start()
	{
		AddSpritesToDictionary(tp1, loadedSprites);
		AddSpritesToDictionary(tp2, loadedSprites);
		AddSpritesToDictionary(tp3, loadedSprites);
		AddSpritesToDictionary(tp4, loadedSprites);

		AddSpritesToDictionary(tp7, loadedSprites);
		AddSpritesToDictionary(tp8, loadedSprites);
		AddSpritesToDictionary(tp9, loadedSprites);
		AddSpritesToDictionary(tp10, loadedSprites);
		AddSpritesToDictionary(tp11, loadedSprites);
		AddSpritesToDictionary(tp12, loadedSprites);
	}
		
    /// <summary>
    /// For example ("IM087", 875) gives "crystal_3", while ("IM087", 900) or an unknown code gives
    /// an empty string; quantity matters only for IM087.
    /// </summary>
    public string GetSKUFromItemName(string itemName, int quantity)
    {
        string SKU = string.Empty;

		switch (itemName)
		{
		case "IM160":
			SKU = "pr_pack_ab";
			break;
		case "IM161":
			SKU = "pr_pack_bk";
			break;
		case "IM162":
			SKU = "pr_pack_cr";
			break;
		case "IM163":
			SKU = "pr_pack_df";
			break;
		case "IM164":
			SKU = "pr_pack_fs";
			break;
		case "IM165":
			SKU = "pr_pack_ga";
			break;
		case "IM166":
			SKU = "pr_pack_hs";
			break;
		case "IM167":
			SKU = "pr_pack_im";
			break;
		case "IM168":
			SKU = "pr_pack_mf";
			break;
		case "IM169":
			SKU = "pr_pack_ps";
			break;
		case "IM170":
			SKU = "pr_pack_rc";
			break;
		case "IM171":
			SKU = "pr_pack_re";
			break;
		case "IM172":
			SKU = "pr_pack_rt";
			break;
		case "IM173":
			SKU = "pr_pack_ss";
			break;
		case "IM087":
               // Only these six exact quantities match; any other leaves SKU empty.
               switch (quantity) {
                 case 210:
                       SKU = "crystal_1";
                       break;
                 case 435:
				        SKU = "crystal_2";
				        break;
				case 875:
                        SKU = "crystal_3";
                        break;
				case 1770:
						SKU = "crystal_4";
						break;
				case 3540:
					SKU = "crystal_5";
					break;
				case 7100:
						SKU = "crystal_6";
						break;

                 
                }
                break;
        }
        return SKU;
    }


	public Sprite GetSprite(string spriteName)
	{
		Sprite sprite = null;

		
		// Pack codes become the same names GetSKUFromItemName returns, so a pack's sprite key
		// equals its SKU.
		switch (spriteName)
		{
            
		case "IM160":
			spriteName = "pr_pack_ab";
			break;
		case "IM161":
			spriteName = "pr_pack_bk";
			break;
		case "IM162":
			spriteName = "pr_pack_cr";
			break;
		case "IM163":
			spriteName = "pr_pack_df";
			break;
		case "IM164":
			spriteName = "pr_pack_fs";
			break;
		case "IM165":
			spriteName = "pr_pack_ga";
			break;
		case "IM166":
			spriteName = "pr_pack_hs";
			break;
		case "IM167":
			spriteName = "pr_pack_im";
			break;
		case "IM168":
			spriteName = "pr_pack_mf";
			break;
		case "IM169":
			spriteName = "pr_pack_ps";
			break;
		case "IM170":
			spriteName = "pr_pack_rc";
			break;
		case "IM171":
			spriteName = "pr_pack_re";
			break;
		case "IM172":
			spriteName = "pr_pack_rt";
			break;
		case "IM173":
			spriteName = "pr_pack_ss";
			break;
		default:
			break;
		}




		loadedSprites.TryGetValue(spriteName, out sprite);

		// Contains is a substring test, so any name with IM anywhere takes the database path; an
		// uncached pack or avatar name has no IM and gets the "a1" sprite, itself null if
		// uncached.
		if (sprite == null && !spriteName.Contains("IM")) {
			spriteName = "a1";
            loadedSprites.TryGetValue(spriteName, out sprite);
		} else if (sprite == null && spriteName.Contains("IM")) {

			// Only uncached IM names reach here: the item's type and rank choose a placeholder
			// sprite key, and types other than 10 and 7 leave sprite null.
			P_Item item = X_Client.Instance.DatabaseManager.GetPItemByID(spriteName);

			switch (item.type.ID)
			{
			case 10:
				switch (item.rank.ID)
				{
				    case 1:
				    	loadedSprites.TryGetValue("IM999", out sprite);
				    	break;
				case 2:
					loadedSprites.TryGetValue("IM998", out sprite);
					break;
				// Rank 3 and any unlisted rank share the last placeholder.
				case 3:
				default:
					loadedSprites.TryGetValue("IM997", out sprite);
					break;
				}
				break;

			case 7:
				switch (item.rank.ID)
				{
				case 1:
					loadedSprites.TryGetValue("IM996", out sprite);
					break;
				case 2:
					loadedSprites.TryGetValue("IM995", out sprite);
					break;
				case 3:
				default:
					loadedSprites.TryGetValue("IM994", out sprite);
					break;
				}
				break;
			}
				
        }
			
            
       
		return sprite;
	}

	/// <summary>
	/// For example "5" looks up "a5"; if that is not cached, GetSprite returns the "a1" sprite.
	/// </summary>
	public Sprite GetAvatar(string avatarIconName)
	{
		return GetSprite("a" + avatarIconName);
	}

	private void AddSpritesToDictionary(Sprite[] sprites, Dictionary<string, Sprite> dict)
	{
		// Keys are asset names; a null array throws NullReferenceException and a name repeated
		// across arrays makes Add throw ArgumentException.
		for (int i = 0; i < sprites.Length; i++)
		{
			dict.Add(sprites[i].name, sprites[i]);
		}
	}
}
