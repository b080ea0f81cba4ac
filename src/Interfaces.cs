/*
 * Declares the game's shared enumerations in the global namespace, covering axes, car parts, track
 * pieces, resources, locale keys, and tutorial and menu states. The file holds no logic, and each
 * enum is only a set of named constants. A member without an initializer takes the previous
 * member's value plus one, so the numbers in several enums depend on declaration order. Other
 * enums pin their values explicitly. Three enums are [Flags] bit sets whose members combine with
 * bitwise OR.
 */
using System;
using UnityEngine;

/// <summary>
/// Each lowercase member equals its uppercase twin. x gets 0 as the first member and X is set to 0,
/// then y follows X as 1, and z follows Y as 2, so Axis.x == Axis.X holds and either spelling can
/// be used.
/// </summary>
public enum Axis {
	x, X = 0,
	y, Y = 1,
	z, Z = 2
};

/// <summary>
/// Values are implicit, from LeftChassis = 0 through DriverSeat = 6, so moving a member changes its
/// number.
/// </summary>
public enum ConnectableType
{
	LeftChassis,
	RightChassis,
	Wheel,
	Gun,
	Decoration,
	RearPowerup,
	DriverSeat,
};

/// <summary>
/// Values are pinned from 0 to 8, so reordering the members leaves each number unchanged.
/// </summary>
public enum GeneralResourceType : int
{
	Obstacle = 0,
	Plant = 1,
	RockFormation = 2,
	Deco1 = 3,
	Deco2 = 4,
	Flag = 5,
	Checkpoint = 6,
	Start = 7,
	Finish = 8,
};

public enum GeneralTerrainType : int
{
	MainTrack,
	SecondaryTrack,
	MetalPathTrack,
};

/// <summary>
/// Each member is its own bit, so Obstacle | Bullet is 1 + 4 = 5, and (value &amp;
/// DamageSource.Bullet) != 0 tests one source. No member is 0.
/// </summary>
[Flags]
public enum DamageSource
{
	Obstacle = 1 << 0,
	Ground = 1 << 1,
	Bullet = 1 << 2,
	Timed = 1 << 3,
}

public enum HandType {
	Tap, Hold,
}

/// <summary>
/// Bits 1, 2, 4, 8 and 16 combine freely, so CoinsAlongTrack | EnemyToShoot is 5. None is the empty
/// set 0, which is also the default value.
/// </summary>
[Serializable]
[Flags]
public enum Interactive {
	None = 0,
	CoinsAlongTrack = 1  << 0,
	CoinsToJumpTo   = 1  << 1,
	EnemyToShoot    = 1  << 2,
	JumpObstacle    = 1  << 3,
	Assassin        = 1  << 4,
}

public enum InAppPurchase
{
	FreeCheckpoints,
	CoinPack1,
	CoinPack2,
	CoinPack3,
	CoinPack4,
	FreeCheckpoints24Offer
}

/// <summary>
/// Keys number from 0 in declaration order, so adding a key anywhere but the end shifts the value
/// of every key after it.
/// </summary>
public enum LocaleKey {
	TutorialFlipsCompleted,
	TutorialCrashCount1,
	TutorialCrashCount2,
	TutorialCrashCount3,
	TutorialCrashCount4,
	TutorialCrashCountAlways,
	TutorialDialogIntro,
	TutorialDialogIntro2,
	TutorialDialogJump,
	TutorialDialogJumpComplete,
	TutorialDialogJumpObstacle,
	TutorialDialogJumpObstacleComplete,
	TutorialDialogFlip1,
	TutorialDialogFlip2,
	TutorialDialogFlipComplete,
	TutorialDialogCombat1,
	TutorialDialogCombat2,
	TutorialDialogCombatComplete,
	TutorialDialogCheckpoint,
	TutorialDialogCheckpointUnlock1,
	TutorialDialogCheckpointUnlock2,
	TutorialDialogCheckpointUnlockComplete,
	TutorialDialogFinished,
	TutorialShip1,
	TutorialShipCalendar,
	TutorialGarage,
	TutorialGarageLootbox,
	TutorialGarageFinal,
	TutorialShipFinal1,
	TutorialShipFinal2,
	RaceReadyPushNotification1,
	GarageEquipButtonTitle,
	GarageUpgradeButtonTitle,
	ShipTodaysRace,
	ShopButtonTitle,
	FreeCheckpointsTitle,
	LootBoxTitle,
	FreeCoinsTitle,
	BackInLabel,
	Get,
	BuyValue,
	CheckpointUnlockTitle,
	CheckpointTitle,
	FinishTitle,
	FirstWinBonus,
	TimeResult,
	SplashLabelBoostLevel1,
	SplashLabelBoostLevel2,
	SplashLabelBoostLevel3,
	SplashLabelBreaksRock,
	SplashLabelKillsCar,
	PositionNumbers,
	CountdownGoText,
	ModalConfirmButtonTitle,
	StatsPanelTitle,
	PauseScreenTitle,
	BankCoinsTitle,
	WarningDangerTitle,
	ReplayRaceTitle,
	ReplayRaceMessage,
	NoAdAvailableTitle,
	NoAdAvailableMessage,
	AppTitle,
	RaceReadyPushNotificationDay2,
	ComeBackPushNotificationWeek1,
	ComeBackPushNotificationWeek2,
	CheckPointUnlockedMessage,
	NextRaceInLabel,
	TapToStartLabel,
	PurchasedLabel,
	ErrorTitle,
	ErrorPurchaseMessage,
	SettingsAudioTitle,
	SettingsOtherTitle,
	SettingsBatterySaverLabel,
	SettingsResetUserDataLabel,
	SettingsResetUserDataAreYouSureTitle,
	SettingsResetUserDataAreYouSureMessage,
	RestorePurchasesButtonTitle,
	LegendaryPartUnlockedMessage,
	UpgradePartPanelTitle,
	UpgradePartPanelUpgradeButton,
	RankingLeaderboardLabelFriends,
	RankingLeaderboardLabelGlobal,
	SettingsTitle,
	FreeCoinsButtonTitle,
	BuyButtonsGarageTitle,
	UpgradePartPanelCost,
	CreditsTitle,
	DoublePartPanelMessage,
	EquipNowButtonTitle,
	LootGetMessage,
	MiniLeaderBoardError,
	PurchaseRemovesAdsMessage,
	FacebookLikeUsButton,
	TwitterFollowUsButton,
	InviteYourFriendsMiniLeaderboard,
	InviteFriendsPlatformMessage,
	ConnectButtonString,
	CreditsButtonLabel,
	LogoutSocialButtonLabel,
	FacebookConnectBonusLabel,
	FacebookConnectPanelHeader,
	LogOutSocialSuccessTitle,
	LogOutSocialSuccessMessage,
	ClockTimeLeftToFinish,
	TutorialHoldTouchMessage,
	TutorialShipFinal0,
	DescentTodayButton,
	ModalConfirmButtonTitleOk,
	RestorePurchaseTitle,
	RestorePurchaseMessageSuccess,
	RestorePurchaseMessageFail,
	TutorialReleaseTouchMessage,
	LimitedOfferTitle,
	LimitedOfferEndsInLabel,
	RevivesLeft,
	ReviveActionTitle,
	NoThanksButtonTitle,
	ReviveActionButtonTitle,
	DoYouLikeRoadWarriorsTitle,
	FeedbackEmailTitle,
	InviteFriendUrlTitle,
	FriendAddedModalTitle,
	FriendAddedModalBody,
	GeneralErrorMessage,
	GetMorePartsButtonTitle,
	MiniLeaderboardsTitle,
	MiniLeaderboardsTitleFriends
}

public enum Weather { Clear, Rain, Snow, SandStorm, GodRays }

public enum PathSpriteType {
	DesertTrack,
	SandTrack,
	RampPath,
	RampPathNoFill,
	TopLoop,
	StoneWall,
	TemplePath,
	TemplePlatform,
	SnowTrack,
	SnowSandTrack,
	SnowMetalPath,
	JungleTrack,
	JungleMetalPath,
	JungleWood
};

/// <summary>
/// Numbering starts at Back = 1, which gives Front 3, Wheel 4 and Paint 7. As a result,
/// default(PartType), which is 0, names no member.
/// </summary>
public enum PartType
{
	Back = 1,
	Middle,
	Front,
	
	Wheel,
	Gun,
	Decoration,

	Paint,

};

public enum Rarity
{
	Common,
	Rare,
	Legendary,
}

/// <summary>
/// Values start at GroundExplosion = 1 and rise by one per member up to JungleFinish = 47, so the
/// default 0 is not a member.
/// </summary>
public enum Resource {
	GroundExplosion = 1,
	Explosion,
	RockObstacle,
	RockBreaking,
	Car,
	Bullet,
	MuzzleFlash,
	Crosshair,
	Coin,
	Flag,
	RockFormation,
	WindMill,
	JunkYard,
	SandHouse,
	TempleDeco,
	Debris,
	CoinTrail,
	CoinExplosion,
	CameraRaycastBlock,
	CheckpointBase,
	Finish,
	SandElement,
	SandPlant,
	SandTransitionTile,
	SandMidDeco,
	StartLine,
	FlipSign,
	AssassinSpeeder,
	EnemyBullet,
	Rocket,
	Bune,
	IceObstacle,
	IceDeco,
	IceDeco2,
	IcePlants,
	IcePlants2,
	IceRockFormation,
	IceFlag,
	IceCheckpoint,
	IceStart,
	IceFinish,
	JungleCheckpoint,
	JungleDecoration,
	JunglePlant,
	JungleStartLine,
	JungleVines,
	JungleFinish
};

public enum DriverSpriteResource { Vono };

public enum TransitionDirection { Up, Down, Left, Right };

/// <summary>
/// Members are the single bits 1, 2 and 4, so a set such as Desert | Snow is 3, and 0 names no
/// member.
/// </summary>
[Flags]
public enum TrackEnvironment
{
	Desert = 1 << 0,
	Snow = 1 << 1,
	Jungle = 1 << 2
}

/// <summary>
/// Values are implicit from BasicDesert = 0, so they follow declaration order.
/// </summary>
public enum TrackPart
{
	BasicDesert,
	Ramp,
	MetalRail,
	MetalMindGap,
	Bumpy,
	Dive,
	Entry,
	CheckPoint,
	Finish,
	HandMadeChickenTemple,
	HandMadeBuneRamp,
	HandMadeWallRamp,
	HandMadeDogCave,
	HandMadeCanuckCave,
	HandMadeChemicalSand,
	HandMadePoffertjesTemple,
	HandMadeFourtyFive,
	HandMadeSandBite,
	HandMadeKopKip,
	HandMadeTheTower,
	HandMadeUnderMine,
	HandMadeDimmu,
	HandMadeZoofer,
	HandMadeLumberMill,
	HandMadeKillingRoad,
	HandMadeSnakeWay,
	HandMadeMoreMetal,
	HandMadeCarnivalCreation,
	HandMadeSandBurger,
	HandMadeKoekoek,
	HandMadeCaveKing,
	HandMadeCatHills,
	IceHandMadeHond,
	IceHandMadePoppop,
	IceHandMadeSDoekoes,
	IceHandMadeSkotoe,
	IceHandMadeSLolly,
	IceHandMadeSOdyssey,
	IceHandMadeTempuru,
	IceHandMadeDownz,
	HandMadeLoop,
	HandMadeLoopz,
	IceHandMadeDerpz,
	IceHandMadeSCaves,
	IceHandMadeCorner,
	IceHandMadeCoaster,
	IceHandMadeKoekoek,
	IceHandMadeKrakaka,
	IceHandMadePaprika,
	JungleHandMadeZulu,
	JungleHandMadeZaka,
	JungleHandMadeBoko,
	JungleHandMadeHaram,
	JungleHandMadePool,
	JungleHandMadeCaves,
	JungleHandMadeRuins,
	JungleHandMadeZaku,
	JungleHandMadeTemple,
	JungleHandMadeTower,
	JungleHandMadeCastle,
	JungleHandMadeRampu,
	JungleHandMadeBerg,
	JungleHandMadeVine,
}

/// <summary>
/// Values are fixed from None = 0 to Gold = 4 in rising order, so casting to int gives Gold the
/// largest number.
/// </summary>
public enum Trophy {
	None = 0,
	Participation = 1,
	Bronze = 2,
	Silver = 3,
	Gold = 4
}

/// <summary>
/// Steps number from Intro = 0 to Finish = 15 in declaration order, so each wait or complete step
/// sits one above the step it follows.
/// </summary>
public enum TutorialStep
{
	Intro,
	Jump,
	JumpComplete,
	JumpObstacle,
	JumpObstacleWait,
	JumpObstacleComplete,
	Flip,
	FlipComplete,
	Combat,
	CombatWait,
	CombatComplete,
	Checkpoint,
	CheckpointArrived,
	CheckpointUnlocked,
	Race,
	Finish
}

/// <summary>
/// None is pinned to 0, which is the default value. The remaining members follow as 1 through 10,
/// ending with PhotoMode.
/// </summary>
public enum MenuState {
	None = 0,
	PreGame,
	Start,
	Game,
	Menu,
	LootBox,
	Dialog,
	CheckPoint,
	Repair,
	Finish,
	PhotoMode
}
