/*
 * Asset of audio clips assigned in the editor and read by the story chapters by field name; for
 * example, CStoryCh9 plays evil_laugh through CStorySound. A field left unassigned stays null.
 * Renaming a field loses its assignment in existing assets.
 */
using UnityEngine;

// 劇情用的音效與音樂 (Table/StoryBGMTable)
public class StoryBGMTable : ScriptableObject
{
	public AudioClip	talk;
	public AudioClip	noise;
	public AudioClip	scream;
	public AudioClip	evil_laugh;
	public AudioClip	pigsound;
	public AudioClip	doorSound;
	public AudioClip	fallSound;
	public AudioClip	Boom;
	public AudioClip	stone_break;
	public AudioClip	hit_steel;
	public AudioClip	changeline;
	public AudioClip	charging;

	public AudioClip	att_warrior;
	public AudioClip	att_archer;
	public AudioClip	att_mage;
	public AudioClip	att_magelaser;
	public AudioClip	att_mobfireball;
	public AudioClip	sp_mage;
	public AudioClip	dash_warrior_archer;
	public AudioClip	dash_mage;

	public AudioClip	hurt_warrior;
	public AudioClip	hurt_archer;
	public AudioClip	hurt_mage;
	public AudioClip	hurt_mob;
	public AudioClip	hurt_box;

	public AudioClip	BOSS_Laugh;
	public AudioClip	BOSS_OP_Laugh;
	public AudioClip	BOSS_Dying;
	public AudioClip	Logo_FallDown;

	public AudioClip	good_end_music;
	public AudioClip	bad_end_music;
}
