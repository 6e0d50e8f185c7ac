/// <summary>
/// Holds the string identifiers for Google Play Games services: one leaderboard and thirty
/// achievements. Twenty-one achievements come in bronze, silver and gold tiers, named with a double
/// underscore before the tier (collector, silver coins holder, racer, the champion, on fire, coffe
/// break, treasure hunter); the other nine are single achievements. The class is static and has no
/// members but these constants. Being const, each value is copied into calling code at compile
/// time, so changing one requires recompiling every assembly that uses it.
/// </summary>
public static class GPGSIds
{
    public const string achievement_traveller = "ACHIEVEMENT_TRAVELLER_ID";
    public const string leaderboard_rocket_carz_racing_leaderboard = "LEADERBOARD_RACING_ID";
    public const string achievement_collector__silver = "ACHIEVEMENT_COLLECTOR_SILVER_ID";
    public const string achievement_silver_coins_holder__silver = "ACHIEVEMENT_SILVER_COINS_HOLDER_SILVER_ID";
    public const string achievement_racer__gold = "ACHIEVEMENT_RACER_GOLD_ID";
    public const string achievement_the_painter = "ACHIEVEMENT_THE_PAINTER_ID";
    public const string achievement_welcoming = "ACHIEVEMENT_WELCOMING_ID";
    public const string achievement_the_champion__bronze = "ACHIEVEMENT_THE_CHAMPION_BRONZE_ID";
    public const string achievement_sticker_mania = "ACHIEVEMENT_STICKER_MANIA_ID";
    public const string achievement_flogging_it = "ACHIEVEMENT_FLOGGING_IT_ID";
    public const string achievement_collector__gold = "ACHIEVEMENT_COLLECTOR_GOLD_ID";
    public const string achievement_racer__silver = "ACHIEVEMENT_RACER_SILVER_ID";
    public const string achievement_collector__bronze = "ACHIEVEMENT_COLLECTOR_BRONZE_ID";
    public const string achievement_silver_coins_holder__bronze = "ACHIEVEMENT_SILVER_COINS_HOLDER_BRONZE_ID";
    public const string achievement_on_fire__silver = "ACHIEVEMENT_ON_FIRE_SILVER_ID";
    public const string achievement_coffe_break__silver = "ACHIEVEMENT_COFFE_BREAK_SILVER_ID";
    public const string achievement_treasure_hunter__silver = "ACHIEVEMENT_TREASURE_HUNTER_SILVER_ID";
    public const string achievement_turbo_leap = "ACHIEVEMENT_TURBO_LEAP_ID";
    public const string achievement_on_fire__gold = "ACHIEVEMENT_ON_FIRE_GOLD_ID";
    public const string achievement_treasure_hunter__gold = "ACHIEVEMENT_TREASURE_HUNTER_GOLD_ID";
    public const string achievement_racer__bronze = "ACHIEVEMENT_RACER_BRONZE_ID";
    public const string achievement_coffe_break__gold = "ACHIEVEMENT_COFFE_BREAK_GOLD_ID";
    public const string achievement_urban = "ACHIEVEMENT_URBAN_ID";
    public const string achievement_silver_coins_holder__gold = "ACHIEVEMENT_SILVER_COINS_HOLDER_GOLD_ID";
    public const string achievement_on_fire__bronze = "ACHIEVEMENT_ON_FIRE_BRONZE_ID";
    public const string achievement_the_champion__silver = "ACHIEVEMENT_THE_CHAMPION_SILVER_ID";
    public const string achievement_coffe_break__bronze = "ACHIEVEMENT_COFFE_BREAK_BRONZE_ID";
    public const string achievement_the_champion__gold = "ACHIEVEMENT_THE_CHAMPION_GOLD_ID";
    public const string achievement_treasure_hunter__bronze = "ACHIEVEMENT_TREASURE_HUNTER_BRONZE_ID";
    public const string achievement_the_mechanic = "ACHIEVEMENT_THE_MECHANIC_ID";
    public const string achievement_turbo_boost = "ACHIEVEMENT_TURBO_BOOST_ID";
}
