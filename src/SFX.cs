/// <summary>
/// Sound effect identifiers for buttons, purchases, combat hits, upgrades and gyro win, loss,
/// evolve and convert.
/// </summary>
public enum SFX
{
    back_button,
    button,
    buy_coin,
    enemy_strike,
    gameplay,
    hero_strike,
    lose_gyro,
    menu,
    menu_button,
    negative_button,
    play_button,
    upgrade,
    upgrade_gyro,
    win_gyro,
    hit_1,
    hit_2,
    hit_3,
    evolve_gyro,
    convert_gyro
}
