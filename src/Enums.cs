/// <summary>
/// Which side a fighter is on.
/// </summary>
public enum PlayerType
{
    Player,
    Enemy
}

public enum SkeletonType
{
    Man,
    Woman
}

/// <summary>
/// Hit reaction state; Begining is the value before the first hit.
/// </summary>
public enum CharactorStatus
{
    Begining,
    TrunkUpShoot,
    TrunkDownShoot,
    ThighShoot,
    FreeStyle
}

public enum BodyType
{
    hat,
    head,
    trunk,
    hip,
    gun_wrapper,
    front_bigarm,
    front_forearm,
    front_hand,
    front_gun,
    back_bigarm,
    back_forearm,
    back_hand,
    back_gun,
    front_thigh,
    front_shank,
    front_shose,
    back_thigh,
    back_shank,
    back_shose
}

public enum BodyWeight
{
}

public enum WeapenType
{
    Bullet,
    Knife
}

/// <summary>
/// The five bonus types are 0..4 (MainGameUIManager casts (bonus - 1) % 5); NormalLevel lies outside.
/// </summary>
public enum LevelType
{
    ShootTheBottle = 0,
    ShootTheKnife = 1,
    ShootTheApple = 2,
    ShootTheBottleOnTree = 3,
    ShootTheBird = 4,
    NormalLevel = 5
}

public enum EquipmentType
{
    Gun,
    Hat,
    Lives
}

public enum AdsPosition
{
    GameStart,
    GameMiddle,
    GameEnd
}

public enum FadeEffect
{
    FadeIn,
    FadeOut
}

/// <summary>
/// Sound names (clip "sound/&lt;name&gt;"). The code casts numbers into these blocks: 7-19 gun shots,
/// 25-33 body hits, 38-81 yells (11 blocks of 4), 112-114 knife hits, 115-118 bird flaps,
/// 119-120 bird falls; bottle_broken1-4, bullet_away1-10 and wind1-4 are read as runs.
/// </summary>
public enum ToneType
{
    ButtonClick = 0,
    uishow = 1,
    levelup = 2,
    heartbeat = 3,
    noammo = 4,
    bodyfall = 5,
    birdsing = 6,

    gunshot1 = 7, gunshot2, gunshot3, gunshot4, gunshot5, gunshot6, gunshot7, gunshot8, gunshot9,
    gunshot10, gunshot11, gunshot12, gunshot13,

    headhit1 = 20,
    headhit2 = 21,
    headhit3 = 22,
    footstep = 23,
    spare1 = 24,

    bodyhit1 = 25, bodyhit2, bodyhit3, bodyhit4, bodyhit5, bodyhit6, bodyhit7, bodyhit8, bodyhit9,

    bottle_broken1 = 34, bottle_broken2, bottle_broken3, bottle_broken4,

    yell1 = 38, yell2, yell3, yell4, yell5, yell6, yell7, yell8, yell9, yell10, yell11,
    yell12, yell13, yell14, yell15, yell16, yell17, yell18, yell19, yell20, yell21, yell22,
    yell23, yell24, yell25, yell26, yell27, yell28, yell29, yell30, yell31, yell32, yell33,
    yell34, yell35, yell36, yell37, yell38, yell39, yell40, yell41, yell42, yell43, yell44,

    bloodsplat1 = 82, bloodsplat2, bloodsplat3,
    ricochet1 = 85, ricochet2, ricochet3,
    bullet_away1 = 88, bullet_away2, bullet_away3, bullet_away4, bullet_away5, bullet_away6,
    bullet_away7, bullet_away8, bullet_away9, bullet_away10,
    wind1 = 98, wind2, wind3, wind4,
    spare2 = 102, spare3, spare4, spare5, spare6, spare7, spare8, spare9, spare10, spare11,

    knifehit1 = 112, knifehit2, knifehit3,
    birdflap1 = 115, birdflap2, birdflap3, birdflap4,
    birdfall1 = 119, birdfall2
}
