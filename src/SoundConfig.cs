/*
 * Holds the game's audio path strings as public static fields and picks random clips from fixed
 * lists. Each path is built once when the type's static fields are initialised, by joining
 * AppConfigs.Product_Name with a folder ("/BG Music", "/Sounds", "/base" or "/VO") and a clip
 * name. The fields fall into three regions: background music with UI sounds, effect sounds, and
 * voice lines. The selector methods build a new string array from those fields on each call. They
 * then return one entry, chosen with UnityEngine.Random.Range.
 */
using System;
using UnityEngine;

/// <summary>
/// Everything here is static and the class keeps no other state. Callers read the fields directly
/// or call the selectors; no setup call is needed first. The fields are public and not readonly, so
/// any code can reassign them. A reassignment is seen by later selector calls, because each call
/// reads the fields at that moment.
/// </summary>
public class SoundConfig
{

    #region Audio Source
    /// <summary>
    /// Each initializer runs once, no later than the first use of a SoundConfig static field.
    /// Changing AppConfigs.Product_Name after that does not change the stored strings. With a
    /// prefix P this field holds "P/BG Music/Pop Folk". If the prefix were null, C# concatenation
    /// would treat it as empty, giving "/BG Music/Pop Folk" with a leading slash.
    /// </summary>
    public static string Bgm_make = AppConfigs.Product_Name + "/BG Music/Pop Folk";
    public static string Bgm_home = AppConfigs.Product_Name + "/BG Music/Romance";
    /// <summary>
    /// Holds the same path as Sound_click_button in the clean region. Two names point at one "Click
    /// button" clip, so reassigning one field does not change the other.
    /// </summary>
    public static string Sound_ClickBtn = AppConfigs.Product_Name + "/Sounds" + "/Click button";
    public static string Sound_Select = "";
    /// <summary>
    /// Holds the same "Magic effect" path as Sound_magic_effect. Callers using either name get the
    /// same string.
    /// </summary>
    public static string Sound_Unlock = AppConfigs.Product_Name + "/Sounds" + "/Magic effect";
    /// <summary>
    /// This and the next two fields take their clips from a "/base" folder rather than "/Sounds".
    /// Moving those clips means editing these three strings together. Although the field is named
    /// reset, its path ends in "select".
    /// </summary>
    public static string Sound_reset = AppConfigs.Product_Name + "/base" + "/select";
    public static string Sound_next = AppConfigs.Product_Name + "/base" + "/next";
    public static string Sound_previous = AppConfigs.Product_Name + "/base" + "/previous";
    public static string Sound_bling = "";
    /// <summary>
    /// Holds the same "Window pop up" path as Sound_window_pop_up at the end of the clean region.
    /// </summary>
    public static string Sound_popup = AppConfigs.Product_Name + "/Sounds" + "/Window pop up";
    #endregion

    #region clean
    /// <summary>
    /// Every field in this region uses the "/Sounds" folder. The text after the last slash is kept
    /// exactly, including spaces and capital letters, so any edit to it changes the path the field
    /// yields.
    /// </summary>
    public static string Sound_bite = AppConfigs.Product_Name + "/Sounds" + "/BITE";
    public static string Sound_bottle_open = AppConfigs.Product_Name + "/Sounds" + "/Bottle open";
    public static string Sound_bread_fall = AppConfigs.Product_Name + "/Sounds" + "/Bread fall";
    public static string Sound_burp = AppConfigs.Product_Name + "/Sounds" + "/Burp";
    public static string Sound_butter_spray = AppConfigs.Product_Name + "/Sounds" + "/Butter spray";
    public static string Sound_Camera = AppConfigs.Product_Name + "/Sounds" + "/Camera";
    /// <summary>
    /// Despite the field's name, the path resolves to the "Claps" clip in "/Sounds".
    /// </summary>
    public static string Sound_clock_claps = AppConfigs.Product_Name + "/Sounds" + "/Claps";
    /// <summary>
    /// This is the second field holding the "Click button" path; Sound_ClickBtn above holds the
    /// same string.
    /// </summary>
    public static string Sound_click_button = AppConfigs.Product_Name + "/Sounds" + "/Click button";
    public static string Sound_clock_wind_up = AppConfigs.Product_Name + "/Sounds" + "/Clock wind-up";
    public static string Sound_coin_toss_into_piggy_bank = AppConfigs.Product_Name + "/Sounds" + "/Coin toss into piggy bank";
    public static string Sound_cookie_cutter = AppConfigs.Product_Name + "/Sounds" + "/Cookie cutter";
    public static string Sound_cut_food = AppConfigs.Product_Name + "/Sounds" + "/Cut food";
    public static string Sound_digital_alarm = AppConfigs.Product_Name + "/Sounds" + "/Digital alarm clock warning";
    public static string Sound_ding = AppConfigs.Product_Name + "/Sounds" + "/Ding";
    public static string Sound_drag_corn = AppConfigs.Product_Name + "/Sounds" + "/Drag corn";
    public static string Sound_drink = AppConfigs.Product_Name + "/Sounds" + "/Drink";
    public static string Sound_eat_cream = AppConfigs.Product_Name + "/Sounds" + "/Eat cream";
    public static string Sound_egg_break = AppConfigs.Product_Name + "/Sounds" + "/Egg break";
    public static string Sound_fall_down = AppConfigs.Product_Name + "/Sounds" + "/Fall down";
    /// <summary>
    /// The clip name carries a "2" suffix, so the field yields "P/Sounds/Fire loop 2" for prefix P.
    /// </summary>
    public static string Sound_fire_loop = AppConfigs.Product_Name + "/Sounds" + "/Fire loop 2";
    public static string Sound_food_blender_running = AppConfigs.Product_Name + "/Sounds" + "/Food blender running";
    public static string Sound_freezer_running = AppConfigs.Product_Name + "/Sounds" + "/Freezer running";
    public static string Sound_frying_food = AppConfigs.Product_Name + "/Sounds" + "/Frying food";
    public static string Sound_handeled_ice_crusher = AppConfigs.Product_Name + "/Sounds" + "/Handeled ice crusher";
    public static string Sound_hit = AppConfigs.Product_Name + "/Sounds" + "/Hit";
    public static string Sound_ice_cracking = AppConfigs.Product_Name + "/Sounds" + "/Ice craking";
    public static string Sound_ice_cubes_fall = AppConfigs.Product_Name + "/Sounds" + "/Ice cubes fall";
    /// <summary>
    /// This field and the next one are the only "/Sounds" paths that the praise selectors below mix
    /// in with the voice lines. A caller of Great1_1, Great1_2, Great1_3 or Great5_1 can therefore
    /// get a sound-effect path back instead of a "/VO" one.
    /// </summary>
    public static string Sound_kids_laughing_2 = AppConfigs.Product_Name + "/Sounds" + "/Kids Laughing 2";
    public static string Sound_kids_laughing_3 = AppConfigs.Product_Name + "/Sounds" + "/Kids Laughing 3";
    
    
    public static string Sound_liquid_hit = AppConfigs.Product_Name + "/Sounds" + "/Liquid hit";
    public static string Sound_liquid_mix = AppConfigs.Product_Name + "/Sounds" + "/Liquid mixing";
    /// <summary>
    /// These three loading paths are read only through LoadingSound at the end of the class, as far
    /// as this code shows. Renaming a clip means updating the matching field here.
    /// </summary>
    public static string Sound_loading1 = AppConfigs.Product_Name + "/Sounds" + "/loading_1";
    public static string Sound_loading2 = AppConfigs.Product_Name + "/Sounds" + "/loading_2";
    public static string Sound_loading3 = AppConfigs.Product_Name + "/Sounds" + "/loading_3";
    
    public static string Sound_machine_running = AppConfigs.Product_Name + "/Sounds" + "/Machine running";
    public static string Sound_magic_effect = AppConfigs.Product_Name + "/Sounds" + "/Magic effect";
    /// <summary>
    /// Holds the same "BITE" path as Sound_bite, so the two names are interchangeable at run time.
    /// </summary>
    public static string Sound_monster_eat = AppConfigs.Product_Name + "/Sounds" + "/BITE";
    
    /// <summary>
    /// This field and the next point at two different clips, "Open and close door" and "Open Close
    /// Door". Their names are close, so check which path is meant before swapping one for the
    /// other.
    /// </summary>
    public static string Sound_open_and_close_door = AppConfigs.Product_Name + "/Sounds" + "/Open and close door";
    public static string Sound_open_close_door = AppConfigs.Product_Name + "/Sounds" + "/Open Close Door";
    public static string Sound_open_glass_cover = AppConfigs.Product_Name + "/Sounds" + "/Open glass cover";
    public static string Sound_open_lid = AppConfigs.Product_Name + "/Sounds" + "/Open lid";
    public static string Sound_paper_tear = AppConfigs.Product_Name + "/Sounds" + "/Paper tear";
    public static string Sound_piano1 = AppConfigs.Product_Name + "/Sounds" + "/Piano1";
    public static string Sound_piano2 = AppConfigs.Product_Name + "/Sounds" + "/Piano2";
    public static string Sound_piano3 = AppConfigs.Product_Name + "/Sounds" + "/Piano3";
    public static string Sound_piano4 = AppConfigs.Product_Name + "/Sounds" + "/Piano4";
    public static string Sound_piano5 = AppConfigs.Product_Name + "/Sounds" + "/Piano5";
    public static string Sound_piano6 = AppConfigs.Product_Name + "/Sounds" + "/Piano6";
    public static string Sound_piano7 = AppConfigs.Product_Name + "/Sounds" + "/Piano7";
    public static string Sound_piano8 = AppConfigs.Product_Name + "/Sounds" + "/Piano8";
    public static string Sound_pick_up_coins = AppConfigs.Product_Name + "/Sounds" + "/Pick up coins";
    public static string Sound_plastic_bag = AppConfigs.Product_Name + "/Sounds" + "/Plastic bag";
    
    /// <summary>
    /// The field name starts with a lower-case s, unlike its neighbours, and C# names are
    /// case-sensitive. Callers must write sound_popcorn_puff exactly. The path ends in "Popcorn".
    /// </summary>
    public static string sound_popcorn_puff = AppConfigs.Product_Name + "/Sounds" + "/Popcorn";
    public static string Sound_popcorn_box_open = AppConfigs.Product_Name + "/Sounds" + "/Popcorn box open";
    
    public static string Sound_pour_cereal = AppConfigs.Product_Name + "/Sounds" + "/Pour Cereal";
    public static string Sound_pour_corn_kernal = AppConfigs.Product_Name + "/Sounds" + "/Pour corn kernal";
    public static string Sound_pour_flour = AppConfigs.Product_Name + "/Sounds" + "/Pour flour";
    public static string Sound_pouring_juice = AppConfigs.Product_Name + "/Sounds" + "/Pouring juice";
    public static string Sound_pouring_sauce = AppConfigs.Product_Name + "/Sounds" + "/Pouring sauce";
    public static string Sound_press_keyboard = AppConfigs.Product_Name + "/Sounds" + "/Press keyboard";
    public static string Sound_pull_plastic_wrap = AppConfigs.Product_Name + "/Sounds" + "/Pull plastic wrap";
    public static string Sound_rolling_pin_fall = AppConfigs.Product_Name + "/Sounds" + "/Rolling pin fall";
    public static string Sound_rolling_pin = AppConfigs.Product_Name + "/Sounds" + "/Rolling pin";
    public static string Sound_rubbing = AppConfigs.Product_Name + "/Sounds" + "/Rubbing";
    public static string Sound_salt_shaker = AppConfigs.Product_Name + "/Sounds" + "/Salt shaker";
    public static string Sound_scissors = AppConfigs.Product_Name + "/Sounds" + "/Scissors";
    public static string Sound_selection_bar_move_in = AppConfigs.Product_Name + "/Sounds" + "/Selection bar move in";
    public static string Sound_shake = AppConfigs.Product_Name + "/Sounds" + "/Shake";
    public static string Sound_shake_bowl = AppConfigs.Product_Name + "/Sounds" + "/Shake bowl";
    /// <summary>
    /// The path ends in "Shake sprinkles", not in the field's name, so searching for the clip by
    /// field name will not find it.
    /// </summary>
    public static string Sound_sprinkles = AppConfigs.Product_Name + "/Sounds" + "/Shake sprinkles";
    public static string Sound_shave_ice = AppConfigs.Product_Name + "/Sounds" + "/Shave ice";
    public static string Sound_shop_door_bell = AppConfigs.Product_Name + "/Sounds" + "/Shop door bell";
    /// <summary>
    /// The clip name is "Slide the sight", which is longer than the field name suggests.
    /// </summary>
    public static string Sound_slide_sight = AppConfigs.Product_Name + "/Sounds" + "/Slide the sight";
    public static string Sound_small_explosion = AppConfigs.Product_Name + "/Sounds" + "/Small explosion";
    public static string Sound_smash = AppConfigs.Product_Name + "/Sounds" + "/Smash";
    public static string Sound_soda_cup = AppConfigs.Product_Name + "/Sounds" + "/Soda cup";
    public static string Sound_slushy_cup = AppConfigs.Product_Name + "/Sounds" + "/Slushy cup";
    public static string Sound_smear_cream = AppConfigs.Product_Name + "/Sounds" + "/Smear cream";
    public static string Sound_sparkle_pop_bonus = AppConfigs.Product_Name + "/Sounds" + "/Sparkle Pop Bonus";
    public static string Sound_spill_corn_kernal = AppConfigs.Product_Name + "/Sounds" + "/Spill corn kernal";
    public static string Sound_spoon = AppConfigs.Product_Name + "/Sounds" + "/Spoon";
    public static string Sound_spoon_icecream = AppConfigs.Product_Name + "/Sounds" + "/Spoon ice cream";
    public static string Sound_spoon_jam = AppConfigs.Product_Name + "/Sounds" + "/Spoon jam";
    public static string Sound_squeeze_chocolate_syrup = AppConfigs.Product_Name + "/Sounds" + "/Squeeze chocolate syrup";
    public static string Sound_tool_slide_in_and_out = AppConfigs.Product_Name + "/Sounds" + "/Tools slide in and out";
    public static string Sound_water_boiling = AppConfigs.Product_Name + "/Sounds" + "/Water boiling";
    public static string Sound_water_drop = AppConfigs.Product_Name + "/Sounds" + "/Water drop";
    /// <summary>
    /// This is the second field holding the "Window pop up" path; Sound_popup in the first region
    /// holds the same string.
    /// </summary>
    public static string Sound_window_pop_up = AppConfigs.Product_Name + "/Sounds" + "/Window pop up";
    
    #endregion

    #region Voice

    /// <summary>
    /// Every voice field uses the "/VO" folder, and its clip name is a full sentence. The
    /// punctuation, digits, spaces and capital letters in each name are part of the string, so a
    /// field's path matches only a clip whose name is identical character for character.
    /// </summary>
    public static string Vo_20sugar_10yeast = AppConfigs.Product_Name + "/VO" + "/20 gram sugar and 10 gram yeast into the bowl";
    public static string Vo_500cornmeal = AppConfigs.Product_Name + "/VO" + "/500-gram corn meal into the pan";
    public static string Vo_5salt_5pepper = AppConfigs.Product_Name + "/VO" + "/Add 5-gram salt and 5-gram black pepper to the eggs";
    public static string Vo_300milk = AppConfigs.Product_Name + "/VO" + "/Add 300-milliliter milk into the bowl";
    /// <summary>
    /// Some clip names begin with "and", as here and in the two lines after, so the field holds a
    /// fragment of a longer spoken sequence. The code does not join it to the fragment before it.
    /// </summary>
    public static string Vo_10salt = AppConfigs.Product_Name + "/VO" + "/and 10 gram salt into the bowl";
    public static string Vo_20_icingsugar = AppConfigs.Product_Name + "/VO" + "/and 20 gram icing sugar into the bowl";
    public static string Vo_100ml_caramel = AppConfigs.Product_Name + "/VO" + "/and 100 milliliter caramel into the popcorn maker";
    public static string Vo_100ml_heavycream = AppConfigs.Product_Name + "/VO" + "/and 100 mililliter heavy cream";
    public static string Vo_and_make_yummy_dessert = AppConfigs.Product_Name + "/VO" + "/and make yummy desserts for this wonderful time";
    public static string Vo_add_different_flavors = AppConfigs.Product_Name + "/VO" + "/Add different flavors of slushy to your cup";
    public static string Vo_ah_ha = AppConfigs.Product_Name + "/VO" + "/Ah ha";
    public static string Vo_beautiful = AppConfigs.Product_Name + "/VO" + "/Beautiful";
    public static string Vo_be_careful = AppConfigs.Product_Name + "/VO" + "/Be careful. Don't cut your fingers";
    public static string Vo_before_we_get_started = AppConfigs.Product_Name + "/VO" + "/Before we get started, please check all the food ingredients";
    /// <summary>
    /// The clip name includes the "!" and the trailing " 2", both of which become part of the
    /// stored path.
    /// </summary>
    public static string Vo_breakfast_food_recipe = AppConfigs.Product_Name + "/VO" + "/Breakfast Food Recipe! 2";
    public static string Vo_butter_and_olive = AppConfigs.Product_Name + "/VO" + "/Butter and olive oli. Which one do you want to try";
    public static string Vo_butter_the_maker = AppConfigs.Product_Name + "/VO" + "/Butter the waffle maker with a light layer";
    public static string Vo_choose_favourite_straw = AppConfigs.Product_Name + "/VO" + "/Choose your favorite Straw";
    public static string Vo_classic_or_air = AppConfigs.Product_Name + "/VO" + "/Classic popcorn maker or air popcorn maker";
    public static string Vo_creative = AppConfigs.Product_Name + "/VO" + "/Creative";
    public static string Vo_croissant = AppConfigs.Product_Name + "/VO" + "/Chocolate croissant";
    public static string Vo_corn_flakes = AppConfigs.Product_Name + "/VO" + "/Corn flakes";
    public static string Vo_delicious = AppConfigs.Product_Name + "/VO" + "/Delicious";
    public static string Vo_dont_forget_to_put_the_lid_on = AppConfigs.Product_Name + "/VO" + "/Dont forget to put the lid on";
    public static string Vo_dont_leave_any_of_them = AppConfigs.Product_Name + "/VO" + "/Dont leave out any of them";
    public static string Vo_do_you_want_to_eat_or_serve = AppConfigs.Product_Name + "/VO" + "/Do you want to eat the food or serve it to customers";
    public static string Vo_dye_the_cake_mixture_with_beautiful_colors = AppConfigs.Product_Name + "/VO" + "/Dye the cake mixture with beautiful colors";
    public static string Vo_Em_I_konw_what_I_want = AppConfigs.Product_Name + "/VO" + "/Emmmmm~~~ I know what I want";
    public static string Vo_fabulous = AppConfigs.Product_Name + "/VO" + "/Fabulous";
    public static string Vo_first_of_all_2eggs_10sugar = AppConfigs.Product_Name + "/VO" + "/First of all, add 2 eggs and 10 gram sugar into the bowl";
    public static string Vo_first_of_all_30g_peanut_butter = AppConfigs.Product_Name + "/VO" + "/First of all, let's add 30 gram peanut butter";
    public static string Vo_first_of_all_egg_mold = AppConfigs.Product_Name + "/VO" + "/First of all, choose one lovely egg mold";
    public static string Vo_first_2bacon = AppConfigs.Product_Name + "/VO" + "/Firstly, add 2 slices of bacon into the pan";
    public static string Vo_first_10salt = AppConfigs.Product_Name + "/VO" + "/Firstly, add 10 gram salt";
    public static string Vo_first_500water = AppConfigs.Product_Name + "/VO" + "/Firstly, we need 500 mililliter pure water to make some ice cubes";
    public static string Vo_first_some_cornkernel = AppConfigs.Product_Name + "/VO" + "/Firstly, we need to collect some corn kernels";
    /// <summary>
    /// The apostrophe in "let‘s" is a typographic quote character, not the ASCII apostrophe used in
    /// lines such as 181 and 183. A path typed with a plain apostrophe would be a different string.
    /// </summary>
    public static string Vo_first_3eggs = AppConfigs.Product_Name + "/VO" + "/Firstly, let‘s add 3 eggs into the bowl";
    public static string Vo_first_3hotdog = AppConfigs.Product_Name + "/VO" + "/Firstly, we need to grill 3 hot dogs";
    public static string Vo_follow_instructions = AppConfigs.Product_Name + "/VO" + "/Follow the instructions";
    public static string Vo_fried_egg_bacon = AppConfigs.Product_Name + "/VO" + "/Fried eggs and bacon";
    public static string Vo_from_3_beautiful_glass = AppConfigs.Product_Name + "/VO" + "/from 3 beautiful glass gem corns";
    public static string Vo_Frost_the_cookies_some_sweetness = AppConfigs.Product_Name + "/VO" + "/Frost the cookies some sweetness";
    public static string Vo_galaxy_frappuccino = AppConfigs.Product_Name + "/VO" + "/Galaxy Frappuccino";
    public static string Vo_good_job = AppConfigs.Product_Name + "/VO" + "/Good job";
    public static string Vo_good = AppConfigs.Product_Name + "/VO" + "/Good";
    public static string Vo_great_choice = AppConfigs.Product_Name + "/VO" + "/Great choice";
    public static string Vo_great = AppConfigs.Product_Name + "/VO" + "/Great";
    public static string Vo_hello = AppConfigs.Product_Name + "/VO" + "/Hello";
    public static string Vo_hi = AppConfigs.Product_Name + "/VO" + "/Hi";
    public static string Vo_hi_2 = AppConfigs.Product_Name + "/VO" + "/Hi 2";
    public static string Vo_hot_dogs = AppConfigs.Product_Name + "/VO" + "/Hot dogs";
    public static string Vo_I_believe_you_can_do_it = AppConfigs.Product_Name + "/VO" + "/I belive you can do it";
    public static string Vo_it_smells_so_good = AppConfigs.Product_Name + "/VO" + "/It smells sooooo good";
    public static string Vo_it_time_fry_some_bacon = AppConfigs.Product_Name + "/VO" + "/It's time to fry some bacon to decorate your eggs";
    public static string Vo_keep_stirring_until_its_even = AppConfigs.Product_Name + "/VO" + "/Keep stirring until its even";
    public static string Vo_keep_stirring_until_its_nice_and_smooth = AppConfigs.Product_Name + "/VO" + "/Keep stirring until its nice and smooth";
    public static string Vo_lastly_we_need_500g_grapes = AppConfigs.Product_Name + "/VO" + "/Lastly, we need 500 gram grapes to make the purple slushy";
    public static string Vo_lets_play = AppConfigs.Product_Name + "/VO" + "/Let's play";
    public static string Vo_lets_start_to_make_a_new_flavor = AppConfigs.Product_Name + "/VO" + "/Lets start to make a new flavor";
    /// <summary>
    /// This clip name also uses the typographic quote in "Let‘s". The field is the only way shown
    /// to get at that exact text, so copy the string rather than retyping it.
    /// </summary>
    public static string Vo_lets_press_the_on_button_to_startup_the_air_maker = AppConfigs.Product_Name + "/VO" + "/Let‘s press the on button to start up the air popcorn maker";
    public static string Vo_lets_make_one_together = AppConfigs.Product_Name + "/VO" + "/Let's make one together";
    public static string Vo_lets_have_an_outdoor_movie_night_party = AppConfigs.Product_Name + "/VO" + "/Let’s have an outdoor movie night party";
    public static string Vo_lets_add_50butter = AppConfigs.Product_Name + "/VO" + "/Let's add 50-gram butter into the pan";
    public static string Vo_lets_add_50olive_oil = AppConfigs.Product_Name + "/VO" + "/Let's add 50-milliliter olive oil into the pan";
    public static string Vo_lets_remove_edges_waffle = AppConfigs.Product_Name + "/VO" + "/Let's remove the extra edges of your waffle";
    public static string Vo_lets_start_beautiful_day = AppConfigs.Product_Name + "/VO" + "/Let’s start a beautiful day with yummy breakfast";
    public static string Vo_lets_make_some_together = AppConfigs.Product_Name + "/VO" + "/Let's make some together";
    public static string Vo_nice = AppConfigs.Product_Name + "/VO" + "/Nice";
    public static string Vo_not_bad = AppConfigs.Product_Name + "/VO" + "/Not bad";
    public static string Vo_now_bake_your_food = AppConfigs.Product_Name + "/VO" + "/Now bake your food about 30 minutes";
    public static string Vo_now_choose_the_filling = AppConfigs.Product_Name + "/VO" + "/Now, choose the filling of your croissant";
    public static string Vo_now_lets_add_2eggs = AppConfigs.Product_Name + "/VO" + "/Now, let's add 2 eggs into the egg molds";
    public static string Vo_now_lets_add_5salt_30mloil = AppConfigs.Product_Name + "/VO" + "/Now let's add 5 gram salt, 30 milliliter olive oil";
    public static string Vo_now_lets_melt_500g_chocolate = AppConfigs.Product_Name + "/VO" + "/Now let's use induction cooker to melt 500-gram chocolate";
    public static string Vo_now_cut_500g_dragonfruit = AppConfigs.Product_Name + "/VO" + "/Now, cut 500 gram dragon fruits to make the red slushy";
    public static string Vo_now_lets_add_30water_40butter = AppConfigs.Product_Name + "/VO" + "/Now, let's add 30 milliliter water, 40 gram butter";
    public static string Vo_now_lets_turn_bacon = AppConfigs.Product_Name + "/VO" + "/Now, let's turn over the bacon with the frying tong";
    public static string Vo_now_smash_the_corn_pancake = AppConfigs.Product_Name + "/VO" + "/Now, smash the corn pancake into small pieces";
    public static string Vo_now_lets_turn_omlette = AppConfigs.Product_Name + "/VO" + "/Now, turn over the omlette with the spatula";
    public static string Vo_oh_yeah = AppConfigs.Product_Name + "/VO" + "/Oh yeah";
    public static string Vo_oops_what_a_mess = AppConfigs.Product_Name + "/VO" + "/Oops! What a mess! Try to assemble the ice cream maker";
    public static string Vo_oops_what_a_mess_ice_block = AppConfigs.Product_Name + "/VO" + "/Oops. It's turned into ice blocks. Let's try again";
    public static string Vo_omellette = AppConfigs.Product_Name + "/VO" + "/Omellette";
    public static string Vo_peanut_butter_ice_cream = AppConfigs.Product_Name + "/VO" + "/Peanut butter cup ice cream";
    public static string Vo_Rainbow_popcorn = AppConfigs.Product_Name + "/VO" + "/Rainbow popcorn";
    public static string Vo_see_all_those_lovely_cups_choose_your_favorite = AppConfigs.Product_Name + "/VO" + "/See all those lovely cups choose your favorite";
    public static string Vo_see_all_those_fancy_cups = AppConfigs.Product_Name + "/VO" + "/See all those fancy cups";
    public static string Vo_see_all_those_lovely_sticks = AppConfigs.Product_Name + "/VO" + "/See all those lovely sticks";
    public static string Vo_sieve_flour = AppConfigs.Product_Name + "/VO" + "/Sieve the flour before using it";
    public static string Vo_slowly_move_corn_pancake = AppConfigs.Product_Name + "/VO" + "/Slowly move the corn pancake into the sieve";
    public static string Vo_slowly_pour_300milk = AppConfigs.Product_Name + "/VO" + "/Slowly pour 300 milliliter milk into the bowl";
    public static string Vo_slowly_pour_slushy_into_the_machine = AppConfigs.Product_Name + "/VO" + "/Slowly pour the slushy into the machine";
    public static string Vo_slowly_pour_the_cake_mixture_into_the_cup = AppConfigs.Product_Name + "/VO" + "/Slowly pour the cake mixture into the cup";
    public static string Vo_sweet = AppConfigs.Product_Name + "/VO" + "/Sweet";
    public static string Vo_the_popcorn_is_done = AppConfigs.Product_Name + "/VO" + "/The popcorn is done! Let's spoon it into the bowl";
    public static string Vo_Then_cut_500g_blueberries = AppConfigs.Product_Name + "/VO" + "/Then let's cut 500 gram blueberries to make the blue slushy";
    public static string Vo_Then_need_100ml_milk = AppConfigs.Product_Name + "/VO" + "/Then we need 100 milliliter milk";
    public static string Vo_Then_add_50butter = AppConfigs.Product_Name + "/VO" + "/Then add 50-gram butter into the pan";
    public static string Vo_Then_add_10sugar = AppConfigs.Product_Name + "/VO" + "/Then, add 10-gram sugar";
    public static string Vo_Then_grind_100butter = AppConfigs.Product_Name + "/VO" + "/Then, finely grind 100 gram butter into the bowl";
    public static string Vo_Then_cut_3_bread = AppConfigs.Product_Name + "/VO" + "/Then, let's cut 3 breads in half";
    public static string Vo_Then_sieve_300flour = AppConfigs.Product_Name + "/VO" + "/Then, sieve 300 gram flour";
    public static string Vo_Then_whip_eggs = AppConfigs.Product_Name + "/VO" + "/Then, whip the eggs with the egg blender";
    public static string Vo_thank_you = AppConfigs.Product_Name + "/VO" + "/Thank you";
    public static string Vo_These_all_we_need = AppConfigs.Product_Name + "/VO" + "/These are all the ingredients we need";
    public static string Vo_they_also_want_some_candies_on_top = AppConfigs.Product_Name + "/VO" + "/They also want some candies on top";
    public static string Vo_time_to_decorate = AppConfigs.Product_Name + "/VO" + "/Time to decorate";
    public static string Vo_try_automatic_mixer_to_mix_your_food_even_quicker = AppConfigs.Product_Name + "/VO" + "/Try automatic food mixer to mix your food even quicker";
    public static string Vo_veggies_meats_fruits = AppConfigs.Product_Name + "/VO" + "/Veggies, meats or fruits";
    public static string Vo_VIP_movie_night_party = AppConfigs.Product_Name + "/VO" + "/VIP Movie Night Party";
    public static string Vo_voila_cant_wait_to_try = AppConfigs.Product_Name + "/VO" + "/Voila cant wait to try";
    public static string Vo_waffle = AppConfigs.Product_Name + "/VO" + "/Waffles";
    public static string Vo_waffle_pops = AppConfigs.Product_Name + "/VO" + "/Waffle pops";
    public static string Vo_well_done = AppConfigs.Product_Name + "/VO" + "/Well done";
    public static string Vo_well_done_icecream_maker_ready = AppConfigs.Product_Name + "/VO" + "/Well done! Your ice cream maker is ready now";
    public static string Vo_what_about_some_fruits = AppConfigs.Product_Name + "/VO" + "/What about some fruits";
    public static string Vo_which_customer_do_you_want_to_be = AppConfigs.Product_Name + "/VO" + "/Which customer do you want to be";
    public static string Vo_which_one_do_you_prefer = AppConfigs.Product_Name + "/VO" + "/which one do you prefer";
    public static string Vo_wonderful = AppConfigs.Product_Name + "/VO" + "/Wonderful";
    public static string Vo_wow_so_many_flavors_which_one_do_you_want_to_try = AppConfigs.Product_Name + "/VO" + "/Wow so many flavors which one do you want to try";
    public static string Vo_talented = AppConfigs.Product_Name + "/VO" + "/Wow! You are so talented";
    public static string Vo_wow_the_candy_pearls_are_soooo_beautiful = AppConfigs.Product_Name + "/VO" + "/Wow!The candy pearls are soooo beautiful";
    public static string Vo_you_can_use_it_to_make_yummy_icecream = AppConfigs.Product_Name + "/VO" + "/You can use it to make yummy ice cream";
    public static string Vo_your_bacon_will_ready = AppConfigs.Product_Name + "/VO" + "/Your bacon will be ready soon, please be patient";
    public static string Vo_your_slushy_will_ready = AppConfigs.Product_Name + "/VO" + "/Your slushy will be ready soon";
    public static string Vo_your_waffle_will_ready = AppConfigs.Product_Name + "/VO" + "/Your waffle will be ready soon";
    public static string Vo_your_egg_will_ready = AppConfigs.Product_Name + "/VO" + "/Your eggs will be ready soon, please be patient";
    public static string Vo_your_fried_egg_will_ready = AppConfigs.Product_Name + "/VO" + "/Your fried eggs will be ready soon. Please be patient";
    public static string Vo_yummy = AppConfigs.Product_Name + "/VO" + "/Yummy";
    public static string Vo_uh = AppConfigs.Product_Name + "/VO" + "/Uh-huh";
    public static string Vo_yo_ho = AppConfigs.Product_Name + "/VO" + "/Yo Ho";

    /// <summary>
    /// Returns one praise or reaction path picked at random from the fourteen entries in the array
    /// below. Each call builds the array afresh, so the result reflects the fields' current values.
    /// Two of the entries are "/Sounds" laughter clips rather than voice lines.
    /// </summary>
    public static string Great1_1()
    {
        // The list holds fourteen entries, including the yummy and delicious lines and both
        // laughter sounds. Order has no effect beyond mapping indices to entries, since every
        // index is equally likely.
        string[] allGreat = new string[] {
            SoundConfig.Vo_great_choice, 
            SoundConfig.Vo_great, 
            SoundConfig.Vo_nice, 
            SoundConfig.Vo_yummy, 
            SoundConfig.Vo_delicious,
            SoundConfig.Sound_kids_laughing_2,
            SoundConfig.Sound_kids_laughing_3,
            SoundConfig.Vo_fabulous,
            SoundConfig.Vo_good,
            SoundConfig.Vo_oh_yeah,
            SoundConfig.Vo_yo_ho,
            SoundConfig.Vo_Em_I_konw_what_I_want,
            SoundConfig.Vo_uh,
            SoundConfig.Vo_ah_ha
        };
        // The int overload of UnityEngine.Random.Range excludes its upper bound. With fourteen
        // entries it returns 0 to 13, so the index is always valid and each entry has a 1 in 14
        // chance.
        int index = UnityEngine.Random.Range(0, allGreat.Length);
        // No entry here is null or repeated, so every one of the fourteen results is a distinct
        // path.
        return allGreat[index];
    }
    
    /// <summary>
    /// Works like Great1_1 but draws from twelve entries, without the yummy and delicious lines. It
    /// still includes both laughter sounds.
    /// </summary>
    public static string Great1_2()
    {
        // Twelve entries: Great1_1's list minus Vo_yummy and Vo_delicious.
        string[] allGreat = new string[] {
            SoundConfig.Vo_great_choice,
            SoundConfig.Vo_great, 
            SoundConfig.Vo_nice, 
            SoundConfig.Sound_kids_laughing_2,
            SoundConfig.Sound_kids_laughing_3,
            SoundConfig.Vo_fabulous,
            SoundConfig.Vo_good,
            SoundConfig.Vo_oh_yeah,
            SoundConfig.Vo_yo_ho,
            SoundConfig.Vo_Em_I_konw_what_I_want,
            SoundConfig.Vo_uh,
            SoundConfig.Vo_ah_ha
        };
        // Random.Range(0, 12) yields 0 to 11, so each of the twelve entries is returned one time
        // in twelve on average.
        int index = UnityEngine.Random.Range(0, allGreat.Length);
        return allGreat[index];
    }
    
    /// <summary>
    /// Picks from a short list of six: four short interjections, the nice line and one laughter
    /// sound.
    /// </summary>
    public static string Great1_3()
    {
        // The trailing comma after the last entry is allowed in a C# array initializer and adds no
        // element, so the array still has six entries.
        string[] allGreat = new string[] {
            SoundConfig.Vo_yo_ho,
            SoundConfig.Vo_great,
            SoundConfig.Vo_ah_ha,
            SoundConfig.Vo_uh,
            SoundConfig.Vo_nice,
            SoundConfig.Sound_kids_laughing_2,
        };
        // Random.Range(0, 6) yields 0 to 5. One entry of the six is Sound_kids_laughing_2, so
        // about one call in six returns a "/Sounds" path.
        int index = UnityEngine.Random.Range(0, allGreat.Length);
        return allGreat[index];
    }
    
    /// <summary>
    /// Returns a random praise line from fourteen voice entries. Unlike the Great1 selectors, it
    /// has no laughter sounds, so every result is a "/VO" path.
    /// </summary>
    public static string Great4_1()
    {
        // This is the only list, apart from Great4_3, to include Vo_talented, and the only one
        // with Vo_sweet. It also holds Vo_good_job, which the Great1 lists lack.
        string[] allGreat = new string[] {
            SoundConfig.Vo_talented,
            SoundConfig.Vo_great,
            SoundConfig.Vo_sweet,
            SoundConfig.Vo_nice,
            SoundConfig.Vo_fabulous,
            SoundConfig.Vo_good_job,
            SoundConfig.Vo_yummy,
            SoundConfig.Vo_delicious,
            SoundConfig.Vo_good,
            SoundConfig.Vo_oh_yeah,
            SoundConfig.Vo_yo_ho,
            SoundConfig.Vo_Em_I_konw_what_I_want,
            SoundConfig.Vo_uh,
            SoundConfig.Vo_ah_ha
        };
        // With fourteen entries the index runs from 0 to 13, and each line has a 1 in 14 chance.
        int index = UnityEngine.Random.Range(0, allGreat.Length);
        return allGreat[index];
    }
    
    /// <summary>
    /// Picks from eleven voice entries. It has none of the food-related lines (yummy, delicious)
    /// and no laughter sounds.
    /// </summary>
    public static string Great4_2()
    {
        // Eleven entries: Vo_great_choice replaces Great4_1's Vo_talented, while Vo_sweet,
        // Vo_yummy and Vo_delicious are left out.
        string[] allGreat = new string[] {
            SoundConfig.Vo_great_choice,
            SoundConfig.Vo_great,
            SoundConfig.Vo_nice,
            SoundConfig.Vo_fabulous,
            SoundConfig.Vo_good_job,
            SoundConfig.Vo_good,
            SoundConfig.Vo_oh_yeah,
            SoundConfig.Vo_yo_ho,
            SoundConfig.Vo_Em_I_konw_what_I_want,
            SoundConfig.Vo_uh,
            SoundConfig.Vo_ah_ha
        };
        // Random.Range(0, 11) gives 0 to 10, one index for each of the eleven entries.
        int index = UnityEngine.Random.Range(0, allGreat.Length);
        return allGreat[index];
    }
    
    /// <summary>
    /// Picks from thirteen voice entries. It keeps the food lines and Vo_talented but has no
    /// laughter sounds and no Vo_good_job.
    /// </summary>
    public static string Great4_3()
    {
        // Thirteen entries, all "/VO" paths. Adding or removing one changes each entry's odds from
        // 1 in 13 to 1 in the new count, with no other edit needed.
        string[] allGreat = new string[] {
            SoundConfig.Vo_great_choice,
            SoundConfig.Vo_great,
            SoundConfig.Vo_nice,
            SoundConfig.Vo_fabulous,
            SoundConfig.Vo_yummy,
            SoundConfig.Vo_delicious,
            SoundConfig.Vo_talented,
            SoundConfig.Vo_good,
            SoundConfig.Vo_oh_yeah,
            SoundConfig.Vo_yo_ho,
            SoundConfig.Vo_Em_I_konw_what_I_want,
            SoundConfig.Vo_uh,
            SoundConfig.Vo_ah_ha
        };
        // The upper bound comes from allGreat.Length, not a fixed number. The index therefore
        // stays in range whatever the list's size, here 0 to 12.
        int index = UnityEngine.Random.Range(0, allGreat.Length);
        return allGreat[index];
    }
    
    /// <summary>
    /// The largest selector list, with fifteen entries: Great1_1's fourteen plus Vo_well_done,
    /// which no other selector returns.
    /// </summary>
    public static string Great5_1()
    {
        // Vo_well_done sits between Vo_good and Vo_oh_yeah. Because every index is equally likely,
        // its place in the list does not affect how often it is picked.
        string[] allGreat = new string[] {
            SoundConfig.Vo_great_choice,
            SoundConfig.Vo_great, 
            SoundConfig.Vo_nice, 
            SoundConfig.Vo_yummy, 
            SoundConfig.Vo_delicious,
            SoundConfig.Sound_kids_laughing_2,
            SoundConfig.Sound_kids_laughing_3,
            SoundConfig.Vo_fabulous,
            SoundConfig.Vo_good,
            SoundConfig.Vo_well_done,
            SoundConfig.Vo_oh_yeah,
            SoundConfig.Vo_yo_ho,
            SoundConfig.Vo_Em_I_konw_what_I_want,
            SoundConfig.Vo_uh,
            SoundConfig.Vo_ah_ha
        };
        // Random.Range(0, 15) gives 0 to 14. Two of the fifteen entries are laughter sounds, so
        // about two calls in fifteen return a "/Sounds" path.
        int index = UnityEngine.Random.Range(0, allGreat.Length);
        return allGreat[index];
    }
    
    /// <summary>
    /// Picks from only four short praise lines, so the same line comes back often: on average one
    /// call in four for each line.
    /// </summary>
    public static string Great5_2()
    {
        // All four entries also appear in Great5_1's list, so this selector returns a subset of
        // what Great5_1 can return.
        string[] allGreat = new string[] {
            SoundConfig.Vo_oh_yeah,
            SoundConfig.Vo_great, 
            SoundConfig.Vo_nice, 
            SoundConfig.Vo_fabulous
        };
        // Random.Range(0, 4) yields 0 to 3, one index for each entry.
        int index = UnityEngine.Random.Range(0, allGreat.Length);
        return allGreat[index];
    }

    /// <summary>
    /// Returns one of the three loading sound paths at random. It draws on the "/Sounds" loading
    /// fields, not the voice lines, even though it sits in the Voice region.
    /// </summary>
    public static string LoadingSound()
    {
        // The array is rebuilt on every call from the current field values. A reassigned loading
        // field takes effect on the next call.
        string[] LoadingSoundList = new string[] { SoundConfig.Sound_loading1, SoundConfig.Sound_loading2, SoundConfig.Sound_loading3 };
        // Random.Range(0, 3) yields 0, 1 or 2, so each loading clip is returned about one call in
        // three. Two calls in a row can return the same path, since nothing records the previous
        // pick.
        int index = UnityEngine.Random.Range(0, LoadingSoundList.Length);
        // The returned string is whatever the chosen field holds at call time.
        return LoadingSoundList[index];
    }

    #endregion

}
