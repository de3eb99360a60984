/*
 * Declares the shared enums, interfaces and delegate through which game objects reach the screen,
 * the stage, game events and debug output. ScreenManager covers scrolling, sizes, images, sprite
 * registration and the Direct3D device. StageManager extends it with block-map access, object
 * creation and stage-wide characters. GameEventManager takes player events, and ConsoleDebugger,
 * inherited by ScreenManager, carries debug text.
 */
using System;


namespace  mylib
{
	/// <summary>
	/// Role of a character; Dummy is -1, outside the 0 to 6 range of the others.
	/// </summary>
	public enum Mind {
		Player=0,
		Enemy=1,
		Item=2,
		Upper=3,
		Kick=4,
		Fire=5,
		Other=6,
		Dummy=-1
	}

	/// <summary>
	/// How a character was killed; Other is -1.
	/// </summary>
	public enum KillMode {
		Drop=0,
		Star=1,
		Upper=2,
		Fire=3,
		Kick=4,
		Press=5,
		Other=-1
	}


	public enum ActionMode {
		Run,
		Swim,
		Fly
	}

	public interface ScreenManager : ConsoleDebugger
	{
	    double DrawX {
			get;
		}
		double DrawY {
			get;
		}
	    double VirtualWidth {
			get;
		}
		double VirtualHeight {
			get;
		}
		double ScreenWidth {
			get;
		}
	    double ScreenHeight {
			get;
		}
	    /// <summary>
	    /// ScrollTop and ScrollLeft are settable, unlike the Scroll min and max bounds, which are
	    /// read-only.
	    /// </summary>
	    double ScrollTop {
			get;set;
		}
		double ScrollLeft {
			get;set;
		}
	    double StageWidth {
			get;
		}
		double StageHeight {
			get;
		}
		double ScrollXmax {
			get;
		}
		double ScrollYmax {
			get;
		}
		double ScrollXmin {
			get;
		}
		double ScrollYmin {
			get;
		}
		bool ScrollLock {
			get;set;
		}

		/// <summary>
		/// Block cell size; WarpHall snaps positions to multiples of it.
		/// </summary>
		double BlockWidth {
			get;
		}
		double BlockHeight {
			get;
		}

		int Mozaic {
			get;set;
		}
		bool ClsFlag {
			get;
		}

		System.Drawing.Image GetImage(string str);
		int GetImageID(String str);
		System.Drawing.Image GetImageData(int n);
		string GetImageName(int n);

		bool DrawEntry(Sprite s);

		int CheckScreen(MCharacter m);
		int CheckScreen(Sprite s);
		int CheckScreen(double x, double y, double w,double h);

		String CodeBase {
			get;set;
		}

		Microsoft.DirectX.Direct3D.Texture GetTextureData(int n);
		Microsoft.DirectX.Direct3D.Device DxDevice {
			get;set;
		}

		Microsoft.DirectX.Direct3D.Sprite DxSprite {
			get;set;
		}

	}

	/// <summary>
	/// Used as the manager type by stage objects such as WarpHall, so they get screen services as
	/// well.
	/// </summary>
	public interface StageManager : ScreenManager 	{
		int GameTimer {
			get;set;
		}

		/// <summary>
		/// Point variants take double coordinates and Block variants take int cells; each Set has
		/// one overload with a WriteMode and one without.
		/// </summary>
		int GetXYPointObject(double x,double y);
		int GetXYBlockObject(int x,int y);
		int SetXYPointObject(double x,double y,int code,WriteMode flag);
		int SetXYBlockObject(int x,int y,int code,WriteMode flag);
		int SetXYPointObject(double x,double y,int code);
		int SetXYBlockObject(int x,int y,int code);

		int GetWorldNumber();
		int GetAreaNumber();
		int GetStageMode();

		int CheckWallBlock(int n);
		int CheckFloorBlock(int n);
		int CheckUpperBlock(int n);
		int CheckCoin(int n);
		int CheckEventBlock(int n);
		
		int CheckWaterStream(int n);

		Player GetPlayerObject();

		Player GetPlayerObject(int n);

		string GetBlockImageName(int n);


		MCharacter GetBoss();
		void SetBoss(MCharacter m);
		void KillBoss();



		MCharacter GetGoldenAxe();
		void SetGoldenAxe(MCharacter m);
		void KillGoldenAxe();

		MCharacter GetGoalFlagObject();
		void SetGoalFlag(double xx,double yy,bool v);

		MCharacter GetCastleFlagObject();
		void SetCastleFlag(double xx,double yy,bool v);

		void SetPrincess(MCharacter m);
		MCharacter GetPrincess();
		void RescuePrincess();

		/// <summary>
		/// CreateObject, CreateEnemy and CreateEffect each have an overload that also takes an
		/// ObjGroup.
		/// </summary>
		MCharacter CreateXYBlockObject(int code,double x,double y,int option);
		MCharacter CreateObject(int code,double x,double y,int option);
		MCharacter CreateObject(int code,double x,double y,int option,ObjGroup group);

		MCharacter CreateXYBlockEnemy(int code,double x,double y,int option);
		MCharacter CreateEnemy(int code,double x,double y,int option);
		MCharacter CreateEnemy(int code,double x,double y,int option,ObjGroup group);

		MCharacter CreateEffect(int code,double x,double y,int option);
		MCharacter CreateEffect(int code,double x,double y,int option,ObjGroup group);

		MCharacter CreateMessage(string str,double x , double y);
		MCharacter CenterMessage(string str,double y);
		MCharacter CenterMessage(string str,double y , int showtime);
		MCharacter CenterMessage(string str,double y , int showtime,System.Drawing.Font font);


		void CallEnemy();
		MCharacter CallEnemy(int code);

		ObjGroup Enemies {
			get ;
		}

		ObjGroup Others {
			get;
		}

		ObjGroup Effects {
			get;
		}

		GameStage GameStage {
			get; 
		}

		int M(int x);
		int M(Double x);


	}


	
	/// <summary>
	/// Player events, each taking the player and returning an int.
	/// </summary>
	public interface GameEventManager
	{
		int EventDrop(Player p);
		int EventDie(Player p);
		int EventWarp(Player p);
		int EventWarp(Player p, int id);
		int EventEventBlock(Player p , int block);
		int EventGoalBlock(Player p , int block);
		int EventUpper(Player p, int block , double x , double y);
		int EventPrincess(Player p);
	}

	/// <summary>
	/// All is 3, the bitwise OR of Vram (1) and Ram (2).
	/// </summary>
	public enum WriteMode {
		Vram=1,
		Ram=2,
		All=3
	}

	public interface ConsoleDebugger  {
		void DBG(String str);
		void DBGn(String str);
	}
	/// <summary>
	/// Handler signature taking a damage amount and the character involved.
	/// </summary>
	public delegate void PlayerDamageHandler(int damage , MCharacter m);
}
