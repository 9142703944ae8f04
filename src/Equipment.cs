/*
 * Links an equipment object to a perk in a static catalog keyed by equipment id, and can animate
 * the outline color of the object's renderer material. On enable it saves the material's outline
 * color and copies the perk's name into the display text. PulsateOutline only stores the colors
 * and speed, Update blends between them each frame, and StopPulsate writes the saved color back.
 * The static helpers look up a perk by id, derive a default price from a perk's tier and
 * condition, and work out the Slot from the underscore-separated parts of an id.
 */
using System.Collections.Generic;
using UnityEngine;

public class Equipment : MonoBehaviour {

	/// <summary>
	/// Undefined is what GetSlot returns for a null or empty id, or for an id with no recognised
	/// part.
	/// </summary>
	public enum Slot {WeaponHand, ShieldHand, Hat, Beard, Boots, Belt, Chest, Wrist, Undefined}
	/// <summary>
	/// Key into equipmentPerks and the string GetSlot splits into parts; OnEnable reads it, so it
	/// must hold its final value before the component is enabled.
	/// </summary>
	public string id;
	public Slot slot;
	public int subslot = 0;
	/// <summary>
	/// OnEnable replaces this with the perk's name when the id is in the catalog; otherwise it
	/// keeps whatever value it already had.
	/// </summary>
	public string text; // write into this string the name of the gear you want to show to the player (for example as tooltip). This will be the perk name
	public int priority = 100;
	
	/// <summary>
	/// May be left unassigned: OnEnable checks it for null, and Update and StopPulsate use Unity's
	/// object-to-bool test, which also treats a destroyed renderer as missing.
	/// </summary>
	public Renderer objectRenderer;
	/// <summary>
	/// Maps perk names to equipment ids; each value listed here is also a key in equipmentPerks, so
	/// it can be passed straight to GetEquipmentPerk.
	/// </summary>
	public static readonly Dictionary<string, string> perkEquipment = new Dictionary<string, string> {
		{"conservative", "hat_simple"},
		{"shaman", "hat_shaman"},
		{"bear_clan", "shield_bear_color"},
		{"eagle_clan", "shield_eagle_color"},
		{"elk_clan", "shield_elk_color"},
		{"stable", "hair_medium_blond"},
		{"organized", "beard_braided_blond"}
	};
	
	/// <summary>
	/// Cache filled by GetPerk on first use; it stays null until then, and stays null if the lookup
	/// fails.
	/// </summary>
	private Perk equipmentPerk;
	
	/// <summary>
	/// Catalog from equipment id to perk. The three-string constructor gives a perk with no tier,
	/// effect or condition arguments; the six-argument form adds tier, effect type and condition,
	/// which GetDefaultEpicPrice reads. Each entry is one shared instance, so every Equipment with
	/// the same id gets the same Perk object back. The perk's own id usually, but not always,
	/// matches "eq_" plus the key, so one cannot be derived from the other. A new key also needs a
	/// part GetSlot recognises, or its slot comes out as Undefined.
	/// </summary>
	public static readonly Dictionary<string, Perk> equipmentPerks = new Dictionary<string, Perk>() {
		{"sword_basic", new Perk ("eq_basicsword", "Basic Sword", "A no-nonsense tool meant exclusively for cutting deep wounds in other people")},
		{"basicsword", new Perk ("eq_basicsword", "Basic Sword", "A no-nonsense tool meant exclusively for cutting deep wounds in other people")},
		{"sword_hawk", new Perk ("eq_sword_hawk", "Sword - the Hawk", 2, Perk.EffectType.Dominance, Perk.Condition.Always, "Crafted by a legendary swordsmith, the Hawk has a long blade and superb balancing.")},
		{"sword_fang", new Perk ("eq_sword_fang", "Sword - the Fang", 1, Perk.EffectType.Damage, Perk.Condition.Always, "Richly decorated, long and well balanced sword made by a famous swordsmith for maximum hurt.")},
		{"sword_saex", new Perk ("eq_sword_saex", "Saex", 1, Perk.EffectType.Speed, Perk.Condition.Always, "A big knife useful for lots of tasks, such as carpentry or settling feuds.")},
		{"sword_gold", new Perk ("eq_sword_gold", "The Golden Sword", 1, Perk.EffectType.AllGlory, Perk.Condition.Always, "A gilded hilt to make an impression on the ladies, and a sharp blade for the men.")},
		{"sword_spatha", new Perk ("eq_sword_spatha", "Spatha", 2, Perk.EffectType.Defense, Perk.Condition.Always, "An ancient but well-kept sword. This sword has outlasted empires, and has a knack for survival.")},
		{"sword_falcata", new Perk ("eq_sword_falcata", "Falcata", 1, Perk.EffectType.Damage, Perk.Condition.AttackFast, "An exotic sword brought from far-away lands. Short, but makes mean cuts.")},
		{"sword_dt2070", new Perk ("eq_sword_2070", "The Broadbite", 3, Perk.EffectType.Damage, Perk.Condition.VsNonWarrior, "An old-fashioned sword with an intricately decorated bronze hilt. Not just a status symbol, but also strikes with authority.")},
		{"sword_va-castile", new Perk ("eq_sword_va-castile", "The Red Antler", 3, Perk.EffectType.Damage, Perk.Condition.VsWarrior, "A modern blade of the finest quality, designed to pierce to defenses of even the mightiest warrior.")},
		{"axe_crude", new Perk ("eq_axe_crude", "Crude Axe", "A crude tool for some crude work.")},
		{"axe_bearded", new Perk ("eq_axe_bearded", "Bearded Axe", 1, Perk.EffectType.Damage, Perk.Condition.AttackPower, "A powerful battle axe, perfect for cleaving some skulls.")},
		{"axe_shaftcleaver", new Perk ("eq_axe_shaftcleaver", "The Shaft Cleaver", 2, Perk.EffectType.Dominance, Perk.Condition.VsSpear, "A masterpiece of some ancient smith. Heavy, but well balanced axe perfect for fighting against spearmen.")},
		{"spear_hunting", new Perk ("eq_spear_hunting", "Hunting Spear", "A basic spear for hunting")},
		{"spear_war", new Perk ("eq_spear_war", "Spear of War", 1, Perk.EffectType.None, Perk.Condition.Always, "A spear built for one thing - war")},
		{"spear_sunbeam", new Perk ("eq_spear_sunbeam", "Sun Beam", 2, Perk.EffectType.Damage, Perk.Condition.VsDarkness, "A bane of all things that dwell in the dark")},
		{"spear_adder", new Perk ("eq_spear_adder", "Adder Spear", 1, Perk.EffectType.Dominance, Perk.Condition.VsSword, "A sturdy spear specifically built with swords in mind")},
		{"mace_dark", new Perk ("eq_mace_dark", "The Dark Mace", 2, Perk.EffectType.Damage, Perk.Condition.NotTired, "A heavy, black mace that seems to ooze darkness.")},
		{"hat_simple", new Perk ("eq_basichat", "Old-Fashioned Hat", "Just something to keep your head warm")},
		{"hat_shaman", new Perk ("eq_hat_shaman", "Shaman's Hat", "A Shaman's hat with antlers. No magic powers included.")},
		{"hat_fur", new Perk ("eq_hat_fur", "Fur Hat", "A sturdy fur hat provides extra warmth")},
		{"hat_hood", new Perk ("eq_hat_hood", "Hood", "A hood to keep your head warm and dry. Favored by priest, thieves and adulterers.")},
		{"helmet_norman", new Perk ("eq_helmet_norman", "Metal Helmet", 1, Perk.EffectType.Defense, Perk.Condition.Always, "A strong metal helmet")},
		{"helmet_eyeslits", new Perk ("eq_helmet_eyeslits", "Dragon Helmet", 2, Perk.EffectType.Defense, Perk.Condition.Always, "A high-quality metal helmet with eye protection")},
		{"helmet_roman", new Perk ("eq_helmet_roman", "Centurion Helmet", 1, Perk.EffectType.Dominance, Perk.Condition.Always, "A helmet of ancient design from a foreign lands, that strikes fear in the hearts of enemies.")},
		{"hair_long_blond", new Perk ("eq_hair_long_blond", "Long Hair (blond)", "Long blond hair")},
		{"hair_long_braided_blond", new Perk ("eq_hair_long_braided_blond", "Long Braided Hair (blond)", "Long blond hair with braids")},
		{"hair_medium_blond", new Perk ("eq_hair_medium_blond", "Medium Length Hair (blond)", "Medium length blond hair")},
		{"hair_medium_braided_blond", new Perk ("eq_hair_medium_braided_blond", "Medium Braided Hair (blond)", "Medium length blond hair with braids")},
		{"hair_ponytail_blond", new Perk ("eq_hair_ponytail_blond", "Ponytail (blond)", "Blond hair with ponytail")},
		{"hair_short_blond", new Perk ("eq_hair_short_blond", "Short Hair (blond)", "Short blond hair")},
		{"hair_long_dark", new Perk ("eq_hair_long_dark", "Long Hair (dark)", "Long dark hair")},
		{"hair_long_braided_dark", new Perk ("eq_hair_long_braided_dark", "Long Braided Hair (dark)", "Long dark hair with braids")},
		{"hair_medium_dark", new Perk ("eq_hair_medium_dark", "Medium Length Hair (dark)", "Medium length dark hair")},
		{"hair_medium_braided_dark", new Perk ("eq_hair_medium_braided_dark", "Medium Braided Hair (dark)", "Medium length dark hair with braids")},
		{"hair_ponytail_dark", new Perk ("eq_hair_ponytail_dark", "Ponytail (dark)", "Dark hair with ponytail")},
		{"hair_short_dark", new Perk ("eq_hair_short_dark", "Short Hair (dark)", "Short dark hair")},
		{"necklace_dualaxe", new Perk ("eq_necklace_dualaxe", "Dual Axe Necklace", 1, Perk.EffectType.Damage, Perk.Condition.Always, "A Necklace with dual axes, especially favored by Elk Clan nobles")},
		{"necklace_fangs", new Perk ("eq_necklace_fangs", "Wolf Fang Necklase", 1, Perk.EffectType.Speed, Perk.Condition.Always, "A necklace made of wolf fangs")},
		{"necklace_horse", new Perk ("eq_necklace_horse", "Horse Necklace", 1, Perk.EffectType.AllGlory, Perk.Condition.Always, "A Glorious horse necklace")},
		{"necklace_knot", new Perk ("eq_necklace_knot", "Magic Knot Necklace", 1, Perk.EffectType.Defense, Perk.Condition.Always, "A necklace with a magic knot for protection")},
		{"necklace_thor", new Perk ("eq_necklace_thor", "Thundergod Necklace", 1, Perk.EffectType.Dominance, Perk.Condition.Always, "A necklace with the symbol of the Thundergod for extra strength in battle")},
		{"bracelet_1", new Perk ("eq_bracelet_1", "Iron Bracelet", 1, Perk.EffectType.StaminaRecovery, Perk.Condition.Always, "A sturdy iron bracelet")},
		{"bracelet_2", new Perk ("eq_bracelet_2", "Silver Bracelet", 1, Perk.EffectType.Stamina, Perk.Condition.Always, "An expensive silver bracelet")},
		{"bracelet_3", new Perk ("eq_bracelet_3", "Decorated Bracelet", 1, Perk.EffectType.AllGlory, Perk.Condition.Always, "A richly decorated silver bracelet that is sure to get you noticed")},
		{"bracelet_light", new Perk ("eq_bracelet_light", "Bracelet of Light", 1, Perk.EffectType.Dominance, Perk.Condition.VsDarkness, "A silver bracelet that eminates a strange, soothing light ")},
		{"shield_cross", new Perk ("eq_shield_cross", "Cross Shield", "A shield with a cross-pattern")},
		{"shield_dragon", new Perk ("eq_shield_dragon", "Serpent Shield", 1, Perk.EffectType.ShieldDefense, Perk.Condition.Always, "A shield depicting a dragon")},
		{"shield_stripes", new Perk ("eq_shield_stripes", "Striped Shield", "A shield with a striped pattern")},
		{"shield_sun", new Perk ("eq_shield_sun", "Sun Shield", "A shield depicting the symbol of the Sun")},
		{"shield_vortex", new Perk ("eq_shield_vortex", "Vortex Shield", 1, Perk.EffectType.ShieldDefense, Perk.Condition.Always, "A shield with the Vortex depicted on its face")},
		{"shield_x", new Perk ("eq_shield_x", "Cross Pattern Shield", "A shield with a simple cross pattern")},
		{"basicshield", new Perk ("eq_basicshield", "Basic Shield", "A simple but effective and affordable shield")},
		{"basicShieldChristian", new Perk ("eq_basicShieldChristian", "Christian Shield", "A simple but effective and affordable shield showing the Cross. Who would dare to strike against the mark of God?")},
 		{"basicShieldPagan", new Perk ("eq_basicShieldPagan", "Pagan Shield", "A simple but effective and affordable shield showing a magic symbol for protection.")},
		{"shield_bear", new Perk ("eq_shield_bear", "Bear Clan Shield", "A shield depicting the image of the Bear")},
		{"shield_bear_color", new Perk ("eq_shield_bear_color", "Bear Clan Color Shield", "A shield in Bear Clan colors")},
		{"shield_eagle", new Perk ("eq_shield_eagle", "Eagle Clan Shield", "A shield depicting the image of the Eagle")},
		{"shield_eagle_color", new Perk ("eq_shield_eagle_color", "Eagle Clan Color Shield", "A shield in Eagle Clan colors")},
		{"shield_elk", new Perk ("eq_shield_elk", "Elk Clan Shield", "A shield depicting the image of the Elk")},
		{"shield_elk_color", new Perk ("eq_shield_elk_color", "Elk Clan Color Shield", "A shield in Elk Clan colors")},
		{"shield_red_yellow", new Perk ("eq_shield_red_yellow", "Red & Yellow shield", "A shield with red and yellow fields")},
		{"shield_red_yellow_swirl", new Perk ("eq_shield_red_yellow_swirl", "Red & Yellow Swirl shield", "A red and yellow shield with swirling pattern")},
		{"shield_white_cross", new Perk ("eq_white_cross", "White & Red Cross Shield", "A white and red cross-pattern shield")},
		{"shield_white_red", new Perk ("eq_white_red", "White & Red shield", "A shield with white and red fields")},
		{"shield_black_arrows", new Perk ("eq_shield_black_arrows", "Red & Black Arrows shield", "A red shield with black arrows")},
		{"shield_black_cross", new Perk ("eq_shield_black_cross", "Black & Yellow Cross shield", 1, Perk.EffectType.ShieldDefense, Perk.Condition.Always, "A black and yelllow cross-pattern shield of superb quality")},
		{"shield_roman", new Perk ("eq_shield_roman", "The Redtangle", 1, Perk.EffectType.Defense, Perk.Condition.Always, "A shield of foreign design, build for all-round defense, but not very good for bashing.")},
		{"shield_celtic_targe", new Perk ("eq_shield_celtic_targe", "Bronze Targe", 1, Perk.EffectType.Speed, Perk.Condition.Always, "A small shield of foreign design, build for speed and richly decorated.")},
		{"shield_metal_decorated", new Perk ("eq_shield_metal_decorated", "Steel Cross", 2, Perk.EffectType.Damage, Perk.Condition.ShieldBash, "A metal shield of foreign design, build for damage at the expense of reach.")},
		{"shield_star_blue", new Perk ("eq_shield_star_blue", "Blue Star Shield", 1, Perk.EffectType.Defense, Perk.Condition.NotTired, "Reinforced shield")},
		{"shield_star_yellow", new Perk ("eq_shield_star_yellow", "Yellow Star Shield", 1, Perk.EffectType.ShieldDefense, Perk.Condition.NotTired, "Reinforced shield")},
		{"shield_dragon_red", new Perk ("eq_shield_dragon_red", "The Red Dragon", 1, Perk.EffectType.Defense, Perk.Condition.VsAttackCarefulFast, "The Red Dragon favors aggression over caution")},
		{"shield_serpent_green", new Perk ("eq_shield_serpent_green", "Green Serpent Shield", 2, Perk.EffectType.ShieldDefense, Perk.Condition.Tired, "The Green Serpent coils back to recover its vigor")},
		{"shield_runic", new Perk ("eq_shield_runic", "Foreign Sigil Shield", 1, Perk.EffectType.Defense, Perk.Condition.RandomIntervals, "Magic symbol with poorly understood magical qualities")},
		{"shield_holy_tree", new Perk ("eq_shield_holy_tree", "World Tree Shield", 1, Perk.EffectType.Defense, Perk.Condition.VsStronger, "The World Tree reminds the enemy of his mortality")},
		{"shield_flag_belgium", new Perk ("eq_shield_flag_belgium", "Colors of Belgium", "A basic shield with the colors of Belgium on its face side.")},
		{"shield_flag_brazil", new Perk ("eq_shield_flag_brazil", "Colors of Brazil", "A basic shield with the colors of Brazil on its face side.")},
		{"shield_flag_bulgaria", new Perk ("eq_shield_flag_bulgaria", "Colors of Bulgaria", "A basic shield with the colors of Bulgaria on its face side.")},
		{"shield_flag_canada", new Perk ("eq_shield_flag_canada", "Colors of Canada", "A basic shield with the colors of Canada on its face side.")},
		{"shield_flag_china", new Perk ("eq_shield_flag_china", "Colors of China", "A basic shield with the colors of China on its face side.")},
		{"shield_flag_czech", new Perk ("eq_shield_flag_czech", "Colors of Czech Republic", "A basic shield with the colors of Czech Republic on its face side.")},
		{"shield_flag_denmark", new Perk ("eq_shield_flag_denmark", "Colors of Denmark", "A basic shield with the colors of Denmark on its face side.")},
		{"shield_flag_estonia", new Perk ("eq_shield_flag_estonia", "Colors of Estonia", "A basic shield with the colors of Estonia on its face side.")},
		{"shield_flag_finland", new Perk ("eq_shield_flag_finland", "Colors of Finland", "A basic shield with the colors of Finland on its face side.")},
		{"shield_flag_france", new Perk ("eq_shield_flag_france", "Colors of France", "A basic shield with the colors of France on its face side.")},
		{"shield_flag_germany", new Perk ("eq_shield_flag_germany", "Colors of Germany", "A basic shield with the colors of Germany on its face side.")},
 		{"shield_flag_hungary", new Perk ("eq_shield_flag_hungary", "Colors of Hungary", "A basic shield with the colors of Hungary on its face side.")},
	 	{"shield_flag_iceland", new Perk ("eq_shield_flag_iceland", "Colors of Iceland", "A basic shield with the colors of Iceland on its face side.")},
	 	{"shield_flag_italy", new Perk ("eq_shield_flag_italy", "Colors of Italy", "A basic shield with the colors of Italy on its face side.")},
		{"shield_flag_jamaica", new Perk ("eq_shield_flag_jamaica", "Colors of Jamaica", "A basic shield with the colors of Jamaica on its face side.")},
 		{"shield_flag_japan", new Perk ("eq_shield_flag_japan", "Colors of Japan", "A basic shield with the colors of Japan on its face side.")},
 		{"shield_flag_mexico", new Perk ("eq_shield_flag_mexico", "Colors of Mexico", "A basic shield with the colors of Mexico on its face side.")},
 		{"shield_flag_netherlands", new Perk ("eq_shield_flag_netherlands", "Colors of Netherlands", "A basic shield with the colors of Netherlands on its face side.")},
 		{"shield_flag_norway", new Perk ("eq_shield_flag_norway", "Colors of Norway", "A basic shield with the colors of Norway on its face side.")},
 		{"shield_flag_poland", new Perk ("eq_shield_flag_poland", "Colors of Poland", "A basic shield with the colors of Poland on its face side.")},
 		{"shield_flag_portugal", new Perk ("eq_shield_flag_portugal", "Colors of Portugal", "A basic shield with the colors of Portugal on its face side.")},
 		{"shield_flag_russia", new Perk ("eq_shield_flag_russia", "Colors of Russia", "A basic shield with the colors of Russia on its face side.")},
 		{"shield_flag_slovakia", new Perk ("eq_shield_flag_slovakia", "Colors of Slovakia", "A basic shield with the colors of Slovakia on its face side.")},
 		{"shield_flag_spain", new Perk ("eq_shield_flag_spain", "Colors of Spain", "A basic shield with the colors of Spain on its face side.")},
 		{"shield_flag_sweden", new Perk ("eq_shield_flag_sweden", "Colors of Sweden", "A basic shield with the colors of Sweden on its face side.")},
 		{"shield_flag_switzerland", new Perk ("eq_shield_flag_switzerland", "Colors of Switzerland", "A basic shield with the colors of Switzerland on its face side.")},
 		{"shield_flag_turkey", new Perk ("eq_shield_flag_turkey", "Colors of Turkey", "A basic shield with the colors of Turkey on its face side.")},
 		{"shield_flag_uk", new Perk ("eq_shield_flag_uk", "Colors of United Kingdom", "A basic shield with the colors of the United Kingdom of Great Britain and Northern Ireland on its face side.")},
 		{"shield_flag_ukraine", new Perk ("eq_shield_flag_ukraine", "Colors of Ukraine", "A basic shield with the colors of Ukraine on its face side.")},
 		{"shield_flag_usa", new Perk ("eq_shield_flag_usa", "Colors of USA", "A basic shield with the colors of the United States on its face side.")},
		{"beard_big_blond", new Perk ("eq_beard_big_blond", "Big Beard (blond)", "A good full beard to show off your manliness")},
		{"beard_braided_blond", new Perk ("eq_beard_braided_blond", "Braided Beard (blond)", "Braided beard for showing off")},
		{"beard_braided_mustache_blond", new Perk ("eq_beard_braided_mustache_blond", "Braided Beard & Mustache (blond)", "Braided beard for showing off, with a good mustache")},
		{"beard_double_braided_blond", new Perk ("eq_beard_double_braided_blond", "Double Braided Beard (blond)", 1, Perk.EffectType.AllGlory, Perk.Condition.Always, "A Glorious white beard that will make sure you'll be noticed")},
		{"beard_small_blond", new Perk ("eq_beard_small_blond", "Short Beard (blond)", "A short, well kept beard")},
		{"beard_small_mustache_blond", new Perk ("eq_beard_small_mustache_blond", "Short Beard & Mustache (blond)", "A short, well kept beard with a neat mustache")},
		{"beard_big_dark", new Perk ("eq_beard_big_dark", "Big Beard (dark)", "A good full beard to show off your manliness")},
		{"beard_braided_dark", new Perk ("eq_beard_braided_dark", "Braided Beard (dark)", "Braided beard for showing off")},
		{"beard_braided_mustache_dark", new Perk ("eq_beard_braided_mustache_dark", "Braided Beard & Mustache (dark)", "Braided beard for showing off, with a good mustache")},
		{"beard_double_braided_dark", new Perk ("eq_beard_double_braided_dark", "Double Braided Beard (dark)", 1, Perk.EffectType.AllGlory, Perk.Condition.Always, "A Glorious black beard that will make sure you'll be noticed")},
		{"beard_small_dark", new Perk ("eq_beard_small_dark", "Short Beard (dark)", "A short, well kept beard")},
		{"beard_small_mustache_dark", new Perk ("eq_beard_small_mustache_dark", "Short Beard & Mustache (dark)", "A short, well kept beard with a neat mustache")},
		{"beard_red", new Perk ("eq_beard_red", "Mighty Red Beard", 1, Perk.EffectType.Damage, Perk.Condition.Always, "A mighty beard of a powerful man.")}
	};
	
	/// <summary>
	/// Color StopPulsate writes back; black unless OnEnable found an _OutlineColor property on the
	/// material.
	/// </summary>
	private Color originalOutlineColor = Color.black;

	/// <summary>
	/// Set by PulsateOutline and cleared by StopPulsate; Update animates only while it is true.
	/// </summary>
	private bool pulsate = false;

	/// <summary>
	/// Color used when the sine term is zero or below.
	/// </summary>
	private Color colora;

	/// <summary>
	/// Color reached when the sine term is 1.
	/// </summary>
	private Color colorb;

	/// <summary>
	/// Multiplies Time.time inside the sine, so one full cycle lasts 2π / speed seconds; at 1.0
	/// that is about 6.28 s.
	/// </summary>
	private float pulsateSpeed = 1.0f;
	
	/// <summary>
	/// Runs each time the component is enabled, so the outline color is captured again on every
	/// enable, not only once.
	/// </summary>
	private void OnEnable () {
		// get initial outline color, so we can restore it after pulsating
		if((objectRenderer != null) && (objectRenderer.material != null) && (objectRenderer.material.HasProperty("_OutlineColor"))) {
			originalOutlineColor = objectRenderer.material.GetColor("_OutlineColor");
		}
	
		// A failed lookup logs its own warning in debug builds, and the branch below logs a second
		// one.
		Perk perk = GetEquipmentPerk(id);

		if(perk != null){
			// Only the perk's name is copied; the perk itself is not cached here, and GetPerk
			// looks it up again separately.
			text = GetEquipmentPerk(id).name;
		}else if(Debug.isDebugBuild){
			// Debug.isDebugBuild is true in the editor and in development builds, so release
			// players skip this log.
			Debug.LogWarning("No perk for equipment "+id);
		}
	}

	/// <summary>
	/// Looks up the perk for the current id on first call and reuses it afterwards. A changed id is
	/// not picked up once the cache is filled. A failed lookup leaves the cache null, so every
	/// later call searches and warns again.
	/// </summary>
	public Perk GetPerk () {
		if (equipmentPerk == null) {
			equipmentPerk = GetEquipmentPerk(id);
		}
		return equipmentPerk;
	}

	/// <summary>
	/// Rewrites the outline color every frame while pulsating. Quality levels 0 and 1 are excluded,
	/// and the level is read each frame, so changing quality during a pulse starts or stops the
	/// animation without resetting the color.
	/// </summary>
	private void Update () {
		if(pulsate 
			&& objectRenderer 
			&& QualitySettings.GetQualityLevel() > 1) {
			
			// Color.Lerp clamps its factor to 0..1, so the negative half of the sine holds colora.
			// At speed 1 the outline reaches colorb at about 1.57 s, returns toward colora by
			// about 3.14 s, and stays there until about 6.28 s.
			objectRenderer.material.SetColor("_OutlineColor", Color.Lerp(colora, colorb, Mathf.Sin(Time.time * pulsateSpeed)));
		}
	}

	/// <summary>
	/// Only stores the settings; Update does the drawing. A second call replaces the colors and
	/// speed at once without restoring the original color first. The parameters share names with
	/// the fields, which is why the fields are written through this.
	/// </summary>
	public void PulsateOutline(float speed, Color colora, Color colorb) {
		pulsate = true;
		this.colora = colora;
		this.colorb = colorb;
		this.pulsateSpeed = speed;
	}

	/// <summary>
	/// Writes back the saved color only under the same conditions in which Update changes it, so at
	/// low quality nothing is written. The flag is cleared in every case, so a later call does
	/// nothing.
	/// </summary>
	public void StopPulsate() {
		if(pulsate 
			&& objectRenderer 
			&& QualitySettings.GetQualityLevel() > 1) {
			
			// restore color
			objectRenderer.material.SetColor("_OutlineColor", originalOutlineColor);
		}
		pulsate = false;
	}
	
	/// <summary>
	/// Returns the shared catalog entry, or null for an unknown id, logging a warning only in debug
	/// builds. A null eqId makes Dictionary.ContainsKey throw ArgumentNullException instead of
	/// returning null.
	/// </summary>
	public static Perk GetEquipmentPerk (string eqId) {
		if (equipmentPerks.ContainsKey(eqId)) {
			return equipmentPerks[eqId];
		}
		else {
			if (Debug.isDebugBuild) {
				Debug.LogWarning("Equipment perk for " + eqId + " not found");
			}
			return null;
		}
	}


	/// <summary>
	/// Returns 0 for an unknown id, and logs that case in all builds. It also returns 0 for a perk
	/// whose effect type is None. Otherwise the price is the clamped condition part times the tier
	/// times 6.
	/// </summary>
	public static int GetDefaultEpicPrice (string equipmentId) {
		if (!equipmentPerks.ContainsKey(equipmentId)) {
			Debug.LogWarning(equipmentId + " not found");
			return 0;
		}
		Perk perk = equipmentPerks[equipmentId];
		// no perk => no price increase
		if (perk.effectType == Perk.EffectType.None) {
			return 0;
		}
		// basic pricing based on tier and effect
		int tierPart = Mathf.Clamp(11 - (int)Perk.effectConditionFactors[perk.condition], 1, 10);
		return tierPart * perk.tier * 6;
	}


	/// <summary>
	/// Splits the id on underscores and checks the parts from left to right against a fixed list.
	/// The first recognised part decides the slot, so "shield_bear_color" is ShieldHand from its
	/// first part, and "sword_va-castile" is WeaponHand. Matching is exact and case-sensitive. Ids
	/// with no underscore, such as "basicShieldChristian" or "basicsword", are compared as a single
	/// whole part. Hair, hats and helmets all map to Hat, so they compete for the same slot.
	/// </summary>
	public static Slot GetSlot (string id) {
		if(string.IsNullOrEmpty(id)){
			return Slot.Undefined;
		}
		
		// RemoveEmptyEntries drops the empty strings that a leading, trailing or doubled
		// underscore would otherwise produce.
		string[] split = id.Split(new char[]{'_'}, System.StringSplitOptions.RemoveEmptyEntries);
		
		for(int i = 0; i < split.Length; i++){

			if(split[i] == "basicsword"){
				return Slot.WeaponHand;
			}else if(split[i] == "sword"){
				return Slot.WeaponHand;
			}else if(split[i] == "axe"){
				return Slot.WeaponHand;
			}else if(split[i] == "spear"){
				return Slot.WeaponHand;
			}else if(split[i] == "mace"){
				return Slot.WeaponHand;
			}else if(split[i] == "shield"){
				return Slot.ShieldHand;
			}else if(split[i] == "basicshield"){
				return Slot.ShieldHand;
			}else if(split[i] == "basicShieldChristian"){
				return Slot.ShieldHand;
			}else if(split[i] == "basicShieldPagan"){
				return Slot.ShieldHand;
			}else if(split[i] == "hat"){
				return Slot.Hat;
			}else if(split[i] == "helmet"){
				return Slot.Hat;
			}else if(split[i] == "hair"){
				return Slot.Hat;
			}else if(split[i] == "basichair"){
				return Slot.Hat;
			}else if(split[i] == "helmet"){
				return Slot.Hat;
			}else if(split[i] == "beard"){
				return Slot.Beard;
			}else if(split[i] == "belt"){
				return Slot.Belt;
			}else if(split[i] == "necklace"){
				return Slot.Chest;
			}else if(split[i] == "boots"){
				return Slot.Boots;
			}else if(split[i] == "bracelet"){
				return Slot.Wrist;
			}
		}
		
		// Reached when no part matches, for example for an id with no recognised part at all.
		return Slot.Undefined;
	}
}
