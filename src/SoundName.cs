/*
 * Sound clip names, one background track and effects, such as effect_uiclick for buttons.
 */
using UnityEngine;

public enum SoundName
{
    bgm_game,
    effect_uiclick,
    effect_pop,
    effect_gameclick,
    effect_open,
    effect_set,
    effect_transation,
    effect_start,
    effect_fire,
    effect_chat,
    effect_purchase,
    effect_water,
    effect_miss,
}
