/*
 * Runs the game environment. It owns the stage, the player, the three object groups, the fixed
 * special objects, the off-screen render targets and the game mode, and it passes itself to each
 * object it creates. Each unpaused Action call advances the title, waiting or play state. During
 * play it runs object actions and collisions, then turns the GameException codes thrown there into
 * goal, death and warp handling. Draw builds a frame in z order into an off-screen texture, and
 * BufferToScreen scales or rotates that texture onto the device. Stage flow runs through
 * StageChange, which records each source in lastStage, loads it, places the player and camera, and
 * spawns the stage objects.
 */
namespace mylib {
	//====================================================
	using System;
	using System.Threading;
	using System.Drawing;
	using Microsoft.DirectX;
	using Microsoft.DirectX.Direct3D;
	using Font = System.Drawing.Font;

	public class EnvManager : 
		StageManager, ScreenManager, ConsoleDebugger, GameEventManager {
		/// <summary>
		/// Z boundary passed to the sorter in Draw: the range from -9999 to this value is drawn
		/// before the stage tiles, and the range from it to 9999 is drawn after them.
		/// </summary>
		private const int stageZPosition = 100;

		/// <summary>
		/// Timer value that EventDie restores. StageChange replaces it with the stage's own timer
		/// when that timer is zero or more and the player did not arrive by warp.
		/// </summary>
		static int timerDefault = GameConfig.DefaultGameTimer;

		/// <summary>
		/// Set at the start of Draw and cleared in its finally block, so it is false again even
		/// when drawing throws.
		/// </summary>
		private bool drawing = false;
		public bool Drawing {
			get{
				return drawing;
			}
		}
		/// <summary>
		/// Values of mode. Gaming and Title run and draw the play field, and Waiting runs and draws
		/// the wait screen. Draw draws nothing for Ending, while Action handles Ending in the same
		/// branch as Title.
		/// </summary>
		public const int Gaming = 0; 
		public const int Waiting = 1; 
		public const int Title = 2; 
		public const int Ending = 3; 

		//Screen&Window Control
		private double screenWidth;
		private double screenHeight;

		/// <summary>
		/// Size of the visible play area in stage units, set for each stage by LoadStage.
		/// screenWidth and screenHeight are the output size in pixels.
		/// </summary>
		private double virtualWidth;
		private double virtualHeight;
		/// <summary>
		/// Camera position: the stage coordinate of the view's top-left corner. Scroll keeps it
		/// within the min and max limits below.
		/// </summary>
		private double scrollTop;
		private double scrollLeft;
		private double scrollXmax;
		private double scrollYmax;
		private double scrollXmin;
		private double scrollYmin;
		/// <summary>
		/// Camera drift per tick, taken from the stage. Scroll adds it until the goal flag comes
		/// within CheckScreen range, then sets it to zero, and it stays zero until the next
		/// LoadStage.
		/// </summary>
		private double autoScrollX;
		private double autoScrollY;
		/// <summary>
		/// When set, Scroll leaves the camera where it is. StageChange, GameReset, StageReset,
		/// NextStage and KillGoldenAxe clear it.
		/// </summary>
		private bool scrollLock;

		public double ScreenWidth {
			get{
				return screenWidth;
			}
		}
		public double ScreenHeight {
			get{
				return screenHeight;
			}
		}
		public double VirtualWidth {
			get{
				return virtualWidth;
			}
		}
		public double VirtualHeight {
			get{
				return virtualHeight;
			}
		}
		public double ScrollTop {
			get{
				return scrollTop;
			}
			// Clamps to the max first and then to the min, so the min wins if the two cross.
			// Example: with scrollYmax 32 and scrollYmin 0, setting 50 stores 32 and setting -5
			// stores 0.
			set {
				scrollTop = value;
				if (scrollTop > scrollYmax) scrollTop = scrollYmax;
				if (scrollTop < scrollYmin) scrollTop = scrollYmin;
			}
		}
		public double ScrollLeft {
			get{
				return scrollLeft;
			}
			// Stores the value unclamped, unlike ScrollTop. Scroll and StageChange apply the
			// limits afterwards.
			set {
				scrollLeft = value;
			}
		}
		public double ScrollXmax {
			get{
				return scrollXmax;
			}
		}
		public double ScrollYmax {
			get{
				return scrollYmax;
			}
		}
		public double ScrollXmin {
			get{
				return scrollXmin;
			}
		}
		public double ScrollYmin {
			get{
				return scrollYmin;
			}
		}
		/// <summary>
		/// scrollXmax as set by LoadStage is the stage's tile width minus the view width, so adding
		/// the view width back gives Cols * blockWidth. For example, 200 columns of 32 give 6400.
		/// </summary>
		public double StageWidth {
			get{
				return scrollXmax + virtualWidth;
			}
		}
		public double StageHeight {
			get{
				return scrollYmax + virtualHeight;
			}
		}
		public bool ScrollLock {
			get{
				return scrollLock;
			}
			set{
				scrollLock = value;
			}
		}

		private double blockWidth;
		private double blockHeight;
		public double BlockWidth {
			get{
				return blockWidth;
			}
			set{
				blockWidth = value;
			}
		}
		public double BlockHeight {
			get{
				return blockHeight;
			}
			set{
				blockHeight = value;
			}
		}

		/// <summary>
		/// While positive, BufferToScreen rotates and zooms the output and CallEnemy spawns
		/// nothing. Action moves it toward zero during play, and in Waiting mode it is copied from
		/// the wait screen.
		/// </summary>
		private int mozaic = 0;
		public int Mozaic {
			get{
				return mozaic;
			}
			set{
				mozaic = value;
			}
		}
		
		private bool clsFlag = false;
		public bool ClsFlag {
			get{
				return clsFlag;
			}
			set{
				clsFlag = value;
			}
		}

		// Game Timer Control
		private int mode = Title;
		public int Mode {
			get{
				return mode;
			}
			set{
				mode = value;
			}
		}

		/// <summary>
		/// gameClock counts every unpaused Action call, in every mode. During play gameTimer drops
		/// by one for each 30 of those calls.
		/// </summary>
		private int gameClock;
		private int gameStartClock;
		private int gameTimer;
		public int GameTimer {
			get{
				return gameTimer;
			}
			set{
				gameTimer = value;
			}
		}
		private bool pause = false;

		//Stage Control
		private int currentStage;
		/// <summary>
		/// Stage type copied from the loaded stage data. StageChange compares it with
		/// StageMode.Water and EventDrop compares it with StageMode.Heaven.
		/// </summary>
		private int stageMode;
		public int GetStageMode(){
			return stageMode;
		}
		/// <summary>
		/// Set by NextStage once the final stage is passed. Nothing in this class clears it, and
		/// CreateEnemy reads it.
		/// </summary>
		private bool uraMode = false;
		/// <summary>
		/// These flags choose the player's start point in the next StageChange, which clears both
		/// after use. warpFlag, together with a warpID of 0 or more, selects the stage's warp
		/// entry; retryFlag selects its restart point.
		/// </summary>
		private bool retryFlag;
		private bool warpFlag;
		/// <summary>
		/// Index into the stage's warp arrays, or -1 for none. EventWarp stores the id used to
		/// enter a stage, so a later return can place the player at that warp's entry in the stage
		/// returned to.
		/// </summary>
		private int warpID;
		/// <summary>
		/// Source string of every stage loaded through StageChange, in order and including repeats.
		/// BackToLastStage reads the second-to-last entry.
		/// </summary>
		private System.Collections.ArrayList lastStage;

		//Score Control
		private int hiScore;
		public int HiScore {
			get{
				return hiScore;
			}
		}

		/// <summary>
		/// Highest world number recorded at game over, starting at 1. stageZeroInit uses it to
		/// widen the scroll range of stage zero.
		/// </summary>
		private int lastWorld;

		//Enemy Call Control
		private int callEnemyRate;
		/// <summary>
		/// callEnemyCnt counts down once per CallEnemy tick. Both values start at the stage's
		/// EnemyRate, and the count is refilled from callEnemyRate after each spawn.
		/// </summary>
		private int callEnemyCnt;

		//Drawing control
		private double wx, wy;
		/// <summary>
		/// wx and wy are screen pixels per virtual unit on each axis, set by setWxWy.
		/// </summary>
		public double DrawX {
			get{
				return wx;
			}
		}
		public double DrawY {
			get{
				return wy;
			}
		}

		//Utilities
		private Random R;

		// Global Objects
		private GameStage gameStage;
		public GameStage GameStage {
			get{
				return gameStage;
			}
		}

		private GamePad gamePad1;
		
		/// <summary>
		/// Live object groups. Enemies and others act and are checked for collision with the
		/// player, while effects only act. Stage loading and resets empty all three.
		/// </summary>
		public ObjGroup enemies;
		public ObjGroup others;
		public ObjGroup effects;

		public ObjGroup Enemies {
			get{
				return enemies;
			}
		}
		public ObjGroup Others {
			get{
				return others;
			}
		}
		public ObjGroup Effects {
			get{
				return effects;
			}
		}
		

		// Drawing Object
		private System.Drawing.Image offScreen;
		/// <summary>
		/// The bitmap behind it is twice the screen size on each axis, with its origin moved by
		/// half a screen in initGraphics. This Graphics object is passed to the drawing and
		/// text-measuring code.
		/// </summary>
		private System.Drawing.Graphics graphics;
		private System.Drawing.Brush clsBrush;
	
		private PixelEffector pixelEffector;

		private ILoader iLoader;

		//Paths
		private string codeBase;
		public string CodeBase {
			get {
				return codeBase;
			}
			set {
				codeBase = value;
			}
		}

		//Draw Sorter
		ZSorter zSorter;

		WaitScreen wScreen;
		TitleScreen tScreen;

		//フォント
		private Font gameFont;
		private Font scoreFont;
		private Font infoFont;
		private Brush gameBrush;
		private Brush scoreBrush;
		private Brush infoBrush;
		private Color gameFontColor;
		private Color scoreFontColor;
		private Color infoFontColor;
		public Font GameFont {
			get{
				return gameFont;
			}
			set {
				gameFont = value;
			}
		}
		public Font ScoreFont {
			get{
				return scoreFont;
			}
			set {
				scoreFont = value;
			}
		}
		public Font InfoFont {
			get{
				return infoFont;
			}
			set {
				infoFont = value;
			}
		}
		public Color GameFontColor {
			get{
				return gameFontColor;
			}
			set {
				gameFontColor = value;
				gameBrush = new SolidBrush(value);
				

			}
		}
		public Color ScoreFontColor {
			get{
				return scoreFontColor;
			}
			set {
				scoreFontColor = value;
				scoreBrush = new SolidBrush (value);
			}
		}
		public Color InfoFontColor {
			get{
				return infoFontColor;
			}
			set {
				infoFontColor = value;
				infoBrush = new SolidBrush (value);
			}
		}

		//SCOREBOARD
		ScoreBoard scoreBoard;

		//DummyCharacter
		DummyObject dummyObject;

		//Goalフラグ
		GoalFlag goalFlag;

		//Castleフラグ
		CastleFlag castleFlag;

		//ラスボス
		MCharacter boss;

		//プリンセス
		MCharacter princess;

		//ゴールデンアクス
		MCharacter goldenAxe;

		//PLAYER
		Player maryo;

		private Microsoft.DirectX.Direct3D.Device device;
		public Microsoft.DirectX.Direct3D.Device DxDevice {
			get {
				return device;
			}
			set {
				device = value;
				if (currentDevice == null)
				{
					currentDevice = device;
				}
			}
		}
		/// <summary>
		/// First device ever assigned through DxDevice. Later assignments change device but leave
		/// this unchanged.
		/// </summary>
		Microsoft.DirectX.Direct3D.Device currentDevice;

		Microsoft.DirectX.Direct3D.Sprite dxSprite;
		public Microsoft.DirectX.Direct3D.Sprite DxSprite {
			get {
				return dxSprite;
			}
			set {
				dxSprite = value;
			}
		}
		
		/// <summary>
		/// Render target that Draw fills through render and offSurface, and that BufferToScreen
		/// copies to the device.
		/// </summary>
		Texture offTexture;
		Microsoft.DirectX.Direct3D.Surface offSurface;
		
		RenderToSurface render;
		
		Matrix scaleMatrix;
		
		Rectangle screenRect;

		Vector3 screenPos;
		Vector3 screenCenter;
		
		/// <summary>
		/// ct and ps are the sprite centre and position used by BufferToScreen, and scMatrix is its
		/// transform.
		/// </summary>
		Rectangle ctRect;
		Rectangle srRect;
		Matrix scMatrix;
		Matrix rtMatrix;
		Vector3 ct;
		Vector3 ps;
		
		//Shader effect related
		double rotate;
		/// <summary>
		/// rad converts degrees to radians (pi / 180). full and half tint the final copy to the
		/// screen; half darkens it to mid grey while paused.
		/// </summary>
		double zoom;
		double rad;
		Color full;
		Color half;

		/// <summary>
		/// Builds the groups, graphics, loader, stage and the fixed special objects. The player and
		/// the title screen receive gamePad1 at construction.
		/// </summary>
		public EnvManager(string codeBase, int w, int h, Microsoft.DirectX.Direct3D.Device device) {
			this.codeBase = codeBase;
			DxDevice = device;
			R = new Random();
			// 32x32 blocks: the virtual screen of 512x448 is 16x14 blocks.
			blockWidth = 32;
			blockHeight = 32;
			lastStage = new System.Collections.ArrayList();
			enemies = new ObjGroup();
			others = new ObjGroup();
			effects = new ObjGroup();
			gamePad1 = new GamePad();

			// Sprites read the screen size for their default font, and the loader needs the
			// device for its placeholder texture before the stage reads image 0.
			initGraphics(w, h);
			Sprite.Manager = this;
			iLoader = new ILoader(this);
			gameStage = new GameStage(this);
			zSorter = new ZSorter();

			dummyObject = new DummyObject(this, 0, 0);
			goalFlag = new GoalFlag(this, 0, 0, 0, 0);
			castleFlag = new CastleFlag(this, 0, 0, 0, 0);
			maryo = new Player(this, this, 0, 0, gamePad1);

			wScreen = new WaitScreen(this);
			tScreen = new TitleScreen(this, gamePad1);
			scoreBoard = new ScoreBoard(this);

			rad = Math.PI / 180;
			full = Color.White;
			half = Color.FromArgb(255, 128, 128, 128);
			lastWorld = 1;
		}

		/// <summary>
		/// Example: for w=640 and h=480 the bitmap is 1280x960 with its origin at (320,240), so
		/// drawing from -320 to 960 horizontally still lands in it. The Direct3D targets are made
		/// at the plain w x h size.
		/// </summary>
		private void initGraphics(int w, int h){
			this.screenWidth = w;
			this.screenHeight = h;
			offScreen = new System.Drawing.Bitmap(w * 2, h * 2);
			
			graphics = System.Drawing.Graphics.FromImage(offScreen);
			graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
			graphics.TranslateTransform(w/2,h/2);
			
			pixelEffector = new PixelEffector(this, offScreen);

			initMDX(w, h);
		}
		/// <summary>
		/// Hands the score board the current scoreFont and scoreBrush, so SetScoreFont must run
		/// first; the brush is only created by the ScoreFontColor setter. It then starts the wait
		/// screen in logo mode with the value 150.
		/// </summary>
		public void Start() {
			scoreBoard.Init (graphics, scoreFont, scoreBrush);
			wScreen.SetLogoMode(graphics, 150);
		}

		//--------- Game Screen control functions
		public void SetGamePad(GamePad p) {
			this.gamePad1 = p;
		}
		public GamePad GetGamePad() {
			return gamePad1;
		}
		public Graphics GetGraphics() {
			return graphics;
		}
		/// <summary>
		/// Also makes this font and colour the defaults for Sprite text through the static Sprite
		/// fields.
		/// </summary>
		public Font SetGameFont(Font m, Color c) {
			gameFont = m;
			GameFontColor = c;
			Sprite.DefaultFont = gameFont;
			Sprite.DefaultColor = GameFontColor;
			return gameFont;
		}
		public Font SetScoreFont(Font m, Color c) {
			scoreFont = m;
			ScoreFontColor = c;
			
			return gameFont;
		}
		public Font SetInfoFont(Font m, Color c) {
			infoFont = m;
			InfoFontColor = c;
			
			return gameFont;
		}
		
		public void SetVirtualScreenSize(double w, double h) {
			this.virtualWidth = w;
			this.virtualHeight = h;
			setWxWy ();
		}
		/// <summary>
		/// Example: a 1024x896 screen over a 512x448 view gives wx = wy = 2, and a stage of 200
		/// columns gives scrollXmax 200*32-512 = 5888. It reads gameStage, so the stage object must
		/// exist first.
		/// </summary>
		private void setWxWy(){
			this.wx = screenWidth / virtualWidth;
			this.wy = screenHeight / virtualHeight;
			scrollXmax = (gameStage.Cols * blockWidth) - virtualWidth;
			scrollYmax = (gameStage.Rows * blockHeight) - virtualHeight;

		}
		//--------- Functions
		public int M(int x) {
			// Reduces R.M modulo x. An x of zero makes the integer division throw.
			return R.M % x;
		}
		/// <summary>
		/// Rounds to the nearest integer first: M(409.6) calls M(410).
		/// </summary>
		public int M(double x) {
			return M((int)(Math.Round(x)));
		}

		
		/// <summary>
		/// GameReset sets currentStage to 0, so this loads stage zero and StageChange then runs
		/// stageZeroInit. lastStage is cleared first so the history of the new game starts there.
		/// Exceptions are written to the console and not rethrown.
		/// </summary>
		public void GameStart() {
			try {
				GameReset ();
				maryo.Reset (1);
				gameStartClock = this.gameClock;
				lastStage.Clear();
				this.StageChange(maryo, currentStage);
				this.wScreen.SetInfoMode(graphics, 90);
			}
			catch (Exception e) { 
				DBG("Exception "+e+"in EnvManager.GameStart");
			}
		}

		/// <summary>
		/// Returns to the first stage index and empties every group, but does not load a stage. The
		/// player's enemy group is set again after the clear.
		/// </summary>
		public void GameReset() {
			this.stageMode = 0;
			this.scrollTop = 0;
			this.scrollLeft = 0;
			scrollLock = false;
			this.currentStage = 0;
			warpFlag = false;
			retryFlag = false;
			
			maryo.Reset();
			this.Enemies.Clear();
			this.Others.Clear();
			this.Effects.Clear();
			maryo.SetEnemyGroup(Enemies);

			GC.Collect();
		}
		/// <summary>
		/// Reloads the current stage from its source string and returns that string.
		/// </summary>
		public string StageReset(Player p) {
			this.scrollTop = 0;
			this.scrollLeft = 0;
			scrollLock = false;

			this.Enemies.Clear();
			this.Others.Clear();
			this.Effects.Clear();

			// A stage past the end of the list falls back to the last one.
			if (currentStage >= StageMode.StageSrc.Length) {
				currentStage = StageMode.StageSrc.Length -1;
			}
			StageChange (p, StageMode.StageSrc [currentStage]);

			GC.Collect();

			return StageMode.StageSrc[currentStage];
		}
		/// <summary>
		/// The last lastStage entry is the current stage, so Count-2 is the stage before it.
		/// StageChange appends that source again, so the list keeps growing. With f true, warpFlag
		/// makes StageChange use the entry of warp warpID. With fewer than two entries,
		/// SetWorldNumber(p, 0) loads stage zero instead.
		/// </summary>
		public string BackToLastStage(Player p, bool f) {
			if (f)
				warpFlag = true;
			if (lastStage.Count < 2)
				return this.SetWorldNumber(p, 0);
			string s = (string)lastStage[lastStage.Count-2];
			StageChange(p, s);
			return s;
		}
		/// <summary>
		/// Clears warp and retry state so the next stage starts at its normal start point. If the
		/// increment reaches the end of StageSrc, the index steps back to the last stage, uraMode
		/// is set and Gameover runs with flag 1 instead of a load.
		/// </summary>
		public int NextStage(Player p) {
			this.scrollTop = 0;
			this.scrollLeft = 0;
			scrollLock = false;
			retryFlag = false;
			warpFlag = false;
			warpID = -1;
			currentStage ++;
			if (currentStage < StageMode.StageSrc.Length)
				StageChange(p, StageMode.StageSrc[currentStage]);
			else {
				uraMode = true;
				currentStage --;
				Gameover(p, 1);
			}
			return currentStage;
		}
		public bool StageChange(Player p, int src) {
			return StageChange(p, StageMode.StageSrc[src]);
		}
		/// <summary>
		/// Order matters here. LoadStage sets the view size and scroll limits that the placement
		/// and Scroll calls below read, and the player is reset before it is moved.
		/// </summary>
		public bool StageChange(Player p, string src) {
			lastStage.Add(src);

			LoadStage(src);

			this.scrollTop = 0;
			this.scrollLeft = 0;
			scrollLock = false;

			// The live enemy counters restart at zero. CallEnemy compares LiveCannonCnt with
			// LiveCannonMax.
			EnemyParameter.LiveCannonCnt = 0;
			EnemyParameter.LiveCnt = 0;

			p.Reset(0);
			p.StopAnimate();
			if (stageMode == StageMode.Water)
				p.ActionMode = ActionMode.Swim;
			else
				p.ActionMode = ActionMode.Run;
			
			DBGn (" warpID="+warpID+" warpFlag="+warpFlag);
			// A warp keeps the running timer. Otherwise the stage timer is used when it is zero or
			// more.
			if (!(warpFlag) && gameStage.GameTimer >= 0) gameTimer = gameStage.GameTimer;
			// Start point priority: a warp entry (warpFlag with warpID of 0 or more), then the
			// restart point when retryFlag is set, otherwise the stage start.
			if (warpFlag && warpID >= 0) {
				p.X = gameStage.WarpStartX[warpID];
				p.Y = gameStage.WarpStartY[warpID];
				p.HFace = gameStage.WarpStartHFace[warpID];
				Scroll ();
				p.SetAnimateMode(gameStage.WarpStartAnime[warpID]);
			}
			else if (retryFlag) {
				p.X = gameStage.PLRestartX;
				p.Y = gameStage.PLRestartY;
				p.HFace = gameStage.PLRestartHFace;
				Scroll ();
				p.SetAnimateMode(gameStage.PLRestartAnime);
			}
			else {
				p.X = gameStage.PLStartX;
				p.Y = gameStage.PLStartY;
				p.HFace = gameStage.PLStartHFace;
				Scroll ();
				p.SetAnimateMode(gameStage.PLStartAnime);
			}

			// The camera is placed from the player's new position: centred horizontally, with the
			// player 70% down the view. For example, p.Y 400 with virtualHeight 448 gives
			// scrollTop 86.4. Only the lower limits are applied here; Scroll applies the upper
			// ones.
			scrollLeft = p.X - virtualWidth/2;
			scrollTop = p.Y - virtualHeight * 0.7 ;
			if (scrollLeft < scrollXmin) scrollLeft = scrollXmin;
			if (scrollTop < scrollYmin) scrollTop = scrollYmin;


			// Lifts the player by its sprite height after the camera is set, so the camera was
			// placed from the unshifted Y.
			p.Y -= p.SpriteHeight;

			retryFlag = false;
			warpFlag = false;

			// Objects are created after placement. Then come the stage info text and, for stage
			// zero, the logo and scroll limit; the wait screen's info mode is set last.
			CreateStageObjects();
			showInfoText();
			DBGn("currentStage="+currentStage);
			if (currentStage == 0) {
				DBGn("stageZeroInit");
				stageZeroInit();
			}
			wScreen.SetInfoMode(graphics, 90);
			GC.Collect();

			return true;
		}
		/// <summary>
		/// Copies the per-stage settings into this manager and the EnemyParameter statics, and
		/// resets warps and the goal flag. The enemy countdown and its rate both start at the
		/// stage's EnemyRate. It does not move the camera or the player.
		/// </summary>
		public bool LoadStage(string src) {

			gameStage.Load(src);
			SetVirtualScreenSize(gameStage.VirtualWidth, gameStage.VirtualHeight);
			scrollXmax = (gameStage.Cols * blockWidth) - virtualWidth;
			scrollYmax = (gameStage.Rows * blockHeight) - virtualHeight;
			stageMode = gameStage.StageMode;
			EnemyParameter.Lift_liftWidth = gameStage.LiftWidth;
			callEnemyCnt = gameStage.EnemyRate;
			callEnemyRate = gameStage.EnemyRate;
			EnemyParameter.LiveCannonMax = gameStage.MaxEnemies;
			autoScrollX = gameStage.AutoScrollX;
			autoScrollY = gameStage.AutoScrollY;

			WarpHall.Reset();
			goalFlag.Reset();

			return true;
		}
		/// <summary>
		/// Empties all three groups before gameStage.CreateObjects, so no object of the previous
		/// stage remains.
		/// </summary>
		public bool CreateStageObjects () {
			enemies.Clear();
			others.Clear();
			effects.Clear();

			gameStage.CreateObjects();

			return true;
		}
		/// <summary>
		/// Records the high score and the furthest world reached before resetting the player.
		/// lastWorld later widens the scroll range of stage zero.
		/// </summary>
		public void Gameover (Player p, int flag) {
			if (hiScore < p.Score)
				hiScore = p.Score;
			if (lastWorld < GetWorldNumber()) lastWorld = GetWorldNumber();

			DBGn("Game over!");
			this.wScreen.SetGameoverMode (graphics, 90, flag);
			p.Reset (1);

		}
		/// <summary>
		/// Adds the logo and a GO message to Others. It then limits horizontal scrolling on stage
		/// zero to two blocks per world beyond the first, capped at the stage's own limit. Example:
		/// lastWorld 3 with 32-unit blocks gives 128, and lastWorld 1 gives 0, so the view cannot
		/// scroll right.
		/// </summary>
		public void stageZeroInit() {
			MCharacter m = new MCharacter (this, 0, 0);
			m.GroupEntry (Others);
			m.Sprite.BitmapImageName = "img/logo.gif";
			m.SetSize(384,150,384,150);
			m.Visible = true;
			m.MoveTo (64,0,111);

			m.XMove = 0;
			m.YMove = -1;
			m.YAccel = 0.1;
			m.YJump = 6;

			m.Sprite.Opacity = 0.7;

			MCharacter m1 = this.CenterMessage ("GO!↓", blockHeight * 10, 10000);
			m1.Sprite.Color = Color.Yellow;
			m1.X = blockWidth * 12;
			m1.YMove = 0;

			double xmax = scrollXmax;
			
			scrollXmax = blockWidth * 2 * (lastWorld -1);
			if (scrollXmax > xmax) scrollXmax = xmax;
		}
		// BlockなどのEvent 死亡、ゴール、ワープ（死亡も）
		public int EventDie(Player p) {
			// Restores the default timer and clears warp state. It reloads the same stage while
			// lives remain and goes to game over otherwise, and it always returns -1.
			gameTimer = timerDefault;
			warpFlag = false;
			warpID = -1;
			int sx = gameStage.PLStartX;
			int rs = gameStage.PLRestartX;
			// retryFlag is set only when a restart point exists (X above 0 and different from the
			// start) and the player died on the far side of it from the start. Example: with start
			// 64 and restart 1600, dying at X 2000 restarts at 1600, while dying at 800 restarts
			// at the start.
			if (rs > 0 && sx != rs) {
				if (p.X > rs && sx < rs || p.X < rs && sx > rs) {
					retryFlag = true;
				}
			}
			if (p.Life > 0)
				StageChange(p, StageMode.StageSrc[currentStage]);
			else
				Gameover (p, 0);

			return -1;
		}
		/// <summary>
		/// In a Heaven stage, falling out throws a warp with id -1, which EventWarp treats as a
		/// return to the previous stage. Other stage types just return -1.
		/// </summary>
		public int EventDrop(Player p) {
			if(stageMode == StageMode.Heaven) {
				throw new GameException(GameException.Warp, -1);
			}
			return -1;
		}
		public int EventWarp(Player p) {
			return EventWarp(p, this.warpID);
		}
		/// <summary>
		/// Reads gameStage.WarpSrc[id] and returns what it did: 1 for a return to the previous
		/// stage (negative id, null, empty or %RETURN%), 2 for stage clear, 3 for a world jump and
		/// 4 for a plain stage load.
		/// </summary>
		public int EventWarp(Player p, int id) {
			int i, w;
			if (id < 0 
				|| gameStage.WarpSrc[id] == null 
				|| gameStage.WarpSrc[id].Equals("") 
				|| gameStage.WarpSrc[id].Equals("%RETURN%")) {
				DBG("backto laststage.Count="+lastStage.Count+" "+(string)lastStage[lastStage.Count-1]+"\n");
				DBGn("WARP=>RETURN");
				DBGn (BackToLastStage(p, true));
				return 1;
			}
			if (gameStage.WarpSrc[id].Equals("%CLEAR%")) {
				DBGn("WARP=>STAGE CLEAR");
				warpID = -1;
				NextStage(p);
				return 2;
			}
      		
			// Takes the number after the first '='. For example, "WORLD= 3" parses to 3, and
			// SetWorldNumber then loads stage index 9 unless StageSrc is too short. A value that
			// is not numeric makes Int32.Parse throw.
			if (gameStage.WarpSrc[id].IndexOf("WORLD=")>= 0){
				i = gameStage.WarpSrc[id].IndexOf("=");
				w = Int32.Parse(gameStage.WarpSrc[id].Substring(i+1).Trim());
				DBGn("WARP=>WORLD "+w);
				SetWorldNumber(p, w);
				warpID = -1;
				return 3;
			}
			// warpFlag is cleared but warpID keeps this id. The new stage therefore starts at its
			// normal point, and a later return places the player at this warp's entry in the stage
			// returned to.
			warpFlag = false;
			DBGn("WARP=>STAGE "+gameStage.WarpSrc[id]);
			warpID = id;
			StageChange(p, gameStage.WarpSrc[id]);

			return 4;
		}
		/// <summary>
		/// Blocks from BarTop to Bar inclusive start the goal-flag sequence on the player. Any
		/// other block returns -1.
		/// </summary>
		public int EventEventBlock(Player p, int block) {
			if (block >= Blocks.BarTop && block <= Blocks.Bar) {
                p.GoalFlag();
				return 1;
			}   
			return -1;
		}
		public int EventGoalBlock(Player p, int block) {
			NextStage(p);
			return 1;
		}
		/// <summary>
		/// Handles the player hitting the block at (x, y) from below. For breakable blocks (1, 2)
		/// and item blocks (16 to 63), a coin in the cell above is collected first.
		/// </summary>
		public int EventUpper(Player p, int block, double x, double y) {
			if ((block >= 16 && block <= 63) || block == 1 || block == 2) {
				if (CheckCoin(GetXYPointObject(x, (y - blockHeight))) > 0) {
					CreateEffect(CharCode.BounceCoinEffect, x, (y - blockHeight), 0);
					p.GetItem(ItemCode.Coin);
					SetXYPointObject(x, (y - blockHeight), 0);
				}
			}

			MCharacter m;
			
			// Blocks 1 and 2 always bounce. When the player mode is not Normal, the block is also
			// erased, scores 50, and a broken-block effect replaces the hidden bounce sprite.
			if (block == 1 || block == 2) {
				m = CreateObject(CharCode.BounceBlock, x, y, block);
				m.SetMaster(p);
				if (p.Mode != PlayerMode.Normal) {
					SetXYPointObject(x, y, 0);
					p.GetScore(50);
					m.Visible = false;
					CreateEffect (CharCode.BrokenEffect, x, y, block);
				}
				return 1;
			}
 			// block % 16 picks the content of blocks 16 to 63. For example, 33 gives 1: a mushroom
 			// for a Normal player and a flower otherwise. Remainders 6 to 15 fall through to -1
 			// and change nothing.
 			if(block >= 16 && block <= 63) {
				switch(block % 16) {
				case 0://１コイン
					m = CreateObject(CharCode.BounceBlock, x, y, block);
					m.SetMaster(p);
					SetXYPointObject(x, y, Blocks.Empty);
					CreateEffect (CharCode.BounceCoinEffect, x, y, 0);
					p.GetItem(ItemCode.Coin);
					return 1;
				case 1://キノコ
					m = CreateObject(CharCode.BounceBlock, x, y, block);
					m.SetMaster(p);
					SetXYPointObject(x, y, Blocks.Empty);
					if (p.Mode == PlayerMode.Normal)
						CreateObject(CharCode.Kinoko, x, y, 0);
					else
						CreateObject(CharCode.Flower, x, y, 0);
					return 1;
				case 2://スター
					m = CreateObject(CharCode.BounceBlock, x, y, block);
					m.SetMaster(p);
					SetXYPointObject(x, y, Blocks.Empty);
					CreateObject(CharCode.Star, x, y, 0);
					return 1;
				case 3://1UP
					m = CreateObject(CharCode.BounceBlock, x, y, block);
					m.SetMaster(p);
					SetXYPointObject(x, y, Blocks.Empty);
					CreateObject(CharCode.Iget, x, y, 0);
					return 1;
				case 4://つた
					m = CreateObject(CharCode.BounceBlock, x, y, block);
					m.SetMaster(p);
					SetXYPointObject(x, y, Blocks.Empty);
					CreateObject(CharCode.Tsuta, x, y, 0);
					return 1;
				case 5://10コイン
					m = CreateObject(CharCode.TenCoin, x, y, block);
					m.SetMaster(p);
					m = CreateObject(CharCode.BounceBlock, x, y, block);
					m.SetMaster(p);
					// Unlike the other cases, the ten-coin block does not empty the cell; it
					// writes 5 with WriteMode.Vram only.
					SetXYPointObject(x, y, 5, WriteMode.Vram);
					CreateEffect (CharCode.BounceCoinEffect, x, y, 0);
					p.GetItem(ItemCode.Coin);
					return 1;
				}
			}
			return -1;
		}
		/// <summary>
		/// Returns -1 when no princess has been set through SetPrincess, or after RescuePrincess
		/// has cleared it.
		/// </summary>
		public int EventPrincess(Player p) {
			Princess pr = (Princess)GetPrincess();
			if (pr == null) return -1;
			pr.ShowMessage();
			return 1;
		}
		
		/// <summary>
		/// Stage 0 is world 0, and from stage 1 each world has four areas. currentStage 5 gives n
		/// 4, so world 2 area 1 (see GetAreaNumber); currentStage 8 gives world 2 area 4.
		/// </summary>
		public int GetWorldNumber() {
			int n = currentStage - 1;
			if (n < 0) return 0;
			return n / 4 + 1;
		}

		public int GetAreaNumber() {
			int n = currentStage - 1;
			if (n < 0) return 0;
			return n % 4 + 1;
		}
		/// <summary>
		/// Inverse of GetWorldNumber for area 1: world n maps to stage 4n-3, so 2 gives 5. An n of
		/// 0 gives -3, which is clamped to 0, and any n whose 4n exceeds StageSrc.Length + 2 also
		/// falls back to stage 0. It always returns an empty string.
		/// </summary>
		public string SetWorldNumber(Player p, int n) {
			int s = n * 4;
			if (s > StageMode.StageSrc.Length+2) s = 0;
			currentStage = s-3;
			if (currentStage < 0) currentStage =0;
			retryFlag = false;
			warpFlag = false;
			StageChange(p, StageMode.StageSrc[currentStage]);

			return "";
		}
		/// <summary>
		/// Toggles the pause state.
		/// </summary>
		public void Pause() {
			Pause(!pause);
		}
		/// <summary>
		/// Has no effect outside Gaming. Pausing spawns a red message at Z 1000 with the motion set
		/// here, but Action returns at once while paused, so the message only moves after play
		/// resumes. BufferToScreen uses the half tint while pause is set.
		/// </summary>
		public void Pause(bool b) {
			if(mode != Gaming) return;
			pause = b;

			if (pause) {
				MCharacter m = this.CenterMessage ("P A U S E", virtualHeight * 0.5, 100, gameFont);
				m.Sprite.Color = Color.Red;
				m.Z = 1000;
				m.XMove = M(20) -10;
				m.YMove = -M(30);
				m.YAccel = 1;
			}
		}
		//--------- ScreenManager Functions
		public System.Drawing.Image GetImage (string str) {
			return iLoader.GetImage(str);
		}
		public int GetImageID (string str) {
			return iLoader.GetImageID(str);
		}
		public System.Drawing.Image GetImageData (int n) {
			return iLoader.GetImageData(n);
		}
		public string GetImageName (int n) {
			return iLoader.GetImageName(n);
		}

		//Draw描画
		public void Draw() {
			// Builds one frame into offTexture; nothing reaches the screen until BufferToScreen.
			// In Gaming and Title, each group first registers its sprites with zSorter through
			// DrawEntry. The sorter then draws the low z range, the stage tiles and the high range
			// inside one sprite batch, and the score board is drawn after the batch ends.
			drawing = true;
			try{
				if (mode == Gaming || mode == Title) {
					maryo.DrawEntry();
					enemies.DrawEntry();
					others.DrawEntry();
					effects.DrawEntry();

					// The device checks come after the entries are registered. A disposed
					// offTexture rebuilds every target at the size last stored in screenRect.
					if (device == null) return;
					if (device.Disposed) return;
					if (offTexture.Disposed) ResetDevice();
					Sprite.DxSprite = this.DxSprite;
					GameStage.DxSprite = this.DxSprite;
					render.BeginScene (offSurface);
					device.Clear(ClearFlags.Target, gameStage.BgColor, 1.0f,0);
					dxSprite.Begin (SpriteFlags.AlphaBlend);
					zSorter.Draw(graphics, -9999, stageZPosition);
					gameStage.Draw(graphics);
					zSorter.Draw(graphics, stageZPosition, 9999, true);
					dxSprite.End();
					scoreBoard.Draw (graphics, maryo, hiScore);
					render.EndScene(Filter.None);
				}
				else if (mode == Waiting) {
					if (device == null) return;
					if (device.Disposed) return;
					if (offTexture.Disposed) ResetDevice();
					// Waiting resets the sprite transform to identity before the wait screen
					// draws.
					scaleMatrix.Scale (1, 1, 1);
					dxSprite.Transform = scaleMatrix;
					
					render.BeginScene (offSurface);
					dxSprite.Begin (SpriteFlags.AlphaBlend);
					wScreen.Draw(graphics);
					dxSprite.End();
					render.EndScene(Filter.None);	
				}
				
			}catch (Exception ex){
				DBGn ("Exception:EnvManager.Draw:"+ex);
			}finally{
				drawing = false;
			}
		}
		// 描画
		public void BufferToScreen(Graphics g, int ctx, int cty, int dw, int dh) {
			// Copies offTexture to the device back buffer and presents it. rx and ry scale the
			// texture to the dw x dh target, and a positive mozaic multiplies them by zoom and
			// adds rotation.
			if (device == null) return;
			if (device.Disposed) return;
			double rx = dw/screenWidth;
			double ry = dh/screenHeight;
			// Example: mozaic 10 gives rotate 100/3 = 33 by integer division, so 33 degrees, and
			// zoom 1 + 1 = 2.
			if (mozaic >0) {
				rotate = mozaic*mozaic/3;
				zoom =  mozaic * 0.1 *(mozaic * 0.1) + 1;
			}
			else {
				rotate = 0;
				zoom = 1;
			}
			if (zoom != 1) {
				rx = rx * zoom;
				ry= ry * zoom;
			}

			// cx and cy centre the scaled image. The half-screen offset is rotated by angle a and
			// subtracted from itself, so the picture turns about its centre rather than its
			// top-left corner. The matrix combines that rotation with the scale.
			if (rotate % 360 != 0) {
				double a = rad * rotate;
				double cx = (screenWidth - (dw/rx))/2;
				double cy = (screenHeight - (dh/ry))/2;
				
				double offset_x = (screenWidth/rx)/2;
				double offset_y = (screenHeight/ry)/2;
				
				double tmp_rotate_x = (offset_x * Math.Cos(a)) - (offset_y * Math.Sin(a));
				
				tmp_rotate_x = offset_x - tmp_rotate_x;
				
				ps.X = (int)Math.Round(tmp_rotate_x + cx);
				
				double tmp_rotate_y = (offset_x * Math.Sin(a)) + (offset_y * Math.Cos(a));
				
				tmp_rotate_y = offset_y - tmp_rotate_y;
				
				ps.Y = (int)Math.Round(tmp_rotate_y + cy);
				
				scMatrix.Scale (1, 1, 1);
				scMatrix.M11 = (float)(Math.Cos(a) * rx);
				scMatrix.M12 = (float)(-Math.Sin(a) * ry);
				scMatrix.M21 = (float)(Math.Sin(a) * rx);
				scMatrix.M22 = (float)(Math.Cos(a) * ry);
			}
			else {
				// Without rotation the texture is only scaled, and it is shifted left and up by
				// ctx and cty divided by the scale.
				rotate = 0;
				scMatrix.Scale ((float)rx, (float)ry, 1);
				ct.X = 0; ct.Y = 0;
				ps.X = -(int)Math.Round(ctx/rx);
				ps.Y = -(int)Math.Round(cty/ry);
			}
			try {
				dxSprite.Transform = scMatrix;
				device.BeginScene();
				device.Clear(ClearFlags.Target, Color.Black, 1.0f,0);
				dxSprite.Begin (SpriteFlags.None);
				dxSprite.Draw (offTexture, screenRect,
					ps,
					ct,
					pause ? half : full);
				
				dxSprite.End();
				device.EndScene();
				
				
				device.Present();
			}catch (Exception ex){
				DBGn ("Exception:EnvManager.BufferToScreen:"+ex);
			}
		}
		
		//gameStage
		public int GetXYPointObject(double x, double y) {
			return gameStage.GetXYPointObject(x, y);
		}
		public int GetXYBlockObject(int x, int y) {
			return gameStage.GetXYBlockObject(x, y);
		}
		public int SetXYPointObject(double x, double y, int code, WriteMode flag) {
			return gameStage.SetXYPointObject(x, y, code, flag);
		}
		/// <summary>
		/// In these overload pairs, the form without a WriteMode writes with WriteMode.All.
		/// </summary>
		public int SetXYPointObject(double x, double y, int code) {
			return gameStage.SetXYPointObject(x, y, code, WriteMode.All);
		}
		public int SetXYBlockObject(int x, int y, int code, WriteMode flag) {
			return gameStage.SetXYBlockObject(x, y, code, flag);
		}
		public int SetXYBlockObject(int x, int y, int code) {
			return gameStage.SetXYBlockObject(x, y, code, WriteMode.All);
		}
		public int CheckWallBlock(int n) {
			return gameStage.CheckWallBlock(n);
		}
		public int CheckFloorBlock(int n) {
			return gameStage.CheckFloorBlock(n);
		}
		public int CheckUpperBlock(int n) {
			return gameStage.CheckUpperBlock(n);
		}
		public int CheckCoin(int n) {
			return gameStage.CheckCoin(n);
		}
		public int CheckEventBlock(int n) {
			return gameStage.CheckEventBlock(n);
		}

		public int CheckWaterStream(int n) {
			return gameStage.CheckWaterStream(n);
		}

		//イメージファイル
		public string GetBlockImageName(int n) {
			return gameStage.GetBlockImageName(n);
		}
		public void DrawStage(Graphics g) {
			gameStage.Draw(g);
		}

		//DrawSorter
		public bool DrawEntry(Sprite s) {
			// Draw's group DrawEntry calls register sprites here every frame, and the sorter's
			// result is returned.
			return zSorter.Entry(s);
		}

		//Player
		public Player GetPlayerObject() {
			return GetPlayerObject(0);
		}
		public Player GetPlayerObject(int n) {
			// 1 Player only
			return maryo;
		}
		public Player SetPlayerObject(Player p) {
			maryo = p;
	 		return maryo;
		}

		//Boss
		public MCharacter GetBoss () {
			return boss;
		}
		public void SetBoss (MCharacter m) {
			boss = m;
		}		
		public void KillBoss() {
			boss = null;
		}

		//Golden Axe
		public MCharacter GetGoldenAxe () {
			return goldenAxe;
		}
		public void SetGoldenAxe (MCharacter m) {
			goldenAxe = m;
		}		
		/// <summary>
		/// Besides forgetting the axe, this releases the scroll lock and removes every enemy.
		/// </summary>
		public void KillGoldenAxe() {
			goldenAxe = null;
			scrollLock = false;
			enemies.Clear ();
		}
		
		//GoalFlag
		public MCharacter GetGoalFlagObject () {
			return goalFlag;
		}
		public void SetGoalFlag (double xx, double yy, bool v) {
			goalFlag.Set (xx, yy, v, effects);
		}
		
		//CastleFlag
		public MCharacter GetCastleFlagObject () {
			return castleFlag;
		}
		public void SetCastleFlag (double xx, double yy, bool v) {
			castleFlag.Set (xx, yy, v, Effects);
		}
		
		//Princess
		public void SetPrincess (MCharacter m) {
			princess = m;
		}		
		public MCharacter GetPrincess () {
			return princess;
		}
		public void RescuePrincess () {
			princess = null;
		}
		
		//Action Relative Functions

		public void Action() {
			// One game tick. Nothing advances while paused, not even gameClock.
			if (pause) return;
			gameClock ++;
			if (mode == Gaming) {
				try {
					// A positive mozaic drops by two per tick, so 10 reaches 0 in five ticks; a
					// negative one rises by one.
					if (mozaic > 0) {
						mozaic --;
					}
					if (mozaic > 0) {
						mozaic --;
					}
					else if (mozaic < 0) {
						mozaic ++;
					}
					// While the player runs a special animation, only the player and the effects
					// act. Enemies, others, the timer and enemy calls wait.
					if (maryo.Animate){
						maryo.SpecialAction();
						effects.Action ();
						return;
					}
					else {
						maryo.Action();
						enemies.Action();
						// Each group acts before its collision check against the player.
						enemies.GroupCollision(maryo);
						others.Action();
						others.GroupCollision(maryo);
						effects.Action ();
					}
					if (maryo.Score > hiScore) {
						hiScore = maryo.Score;
					}
					CallEnemy();
					// Example: a gameTimer of 400 reaches 0 after 12000 ticks, and Timeover is
					// called then. At 0 the timer stops counting.
					if (gameClock % 30 == 0 && gameTimer != 0) {
						gameTimer --;
						if (gameTimer == 0) {
							maryo.Timeover();
						}
					}
					if (maryo.Score > hiScore) {
						hiScore = maryo.Score;
					}
				} catch(GameException e) {
					if (maryo.Score > hiScore) {
						hiScore = maryo.Score;
					}
					DBG ("\n");
					switch(e.Code1) {
					case GameException.Goal:
						DBGn ("GameException:Goal!");
						EventGoalBlock (maryo, e.Code2);
						break;
					case GameException.Die:
						DBGn ("GameException:Die!");
						EventDie(maryo);
						break;
					case GameException.Warp:
						DBGn ("GameException:Warp! ID="+e.Code2+" "+lastStage.Count);
						EventWarp(maryo, e.Code2);
						break;
					}
				}
			}
			else if(mode == Waiting){
				// The wait screen's Action returns the next mode. Its mozaic is copied so that
				// BufferToScreen shows the effect.
				mode = wScreen.Action();
				mozaic = wScreen.Mozaic;
			}
			else {
				// Any return value other than Title from the title screen starts a new game.
				if (tScreen.Action (graphics) != Title) {
					GameStart ();
				}
			}
		}
		/// <summary>
		/// Moves the camera. During play without a special animation, it first recentres on the
		/// player when the player leaves the view, then applies the stage's auto scroll.
		/// </summary>
		public void Scroll() {
			if (scrollLock) return;
			if (mode == Waiting) return;
			if (pause) return;
			if (!maryo.Animate && mode == Gaming) {
				// Example with virtualWidth 512: maryo.X 900 and scrollLeft 300 give 900 > 812, so
				// scrollLeft becomes 644.
				if (scrollLeft > maryo.X || maryo.X > scrollLeft + virtualWidth) {
					scrollLeft = maryo.X - virtualWidth/2;
				}
				// Recentres vertically when the player is more than 0.4 of a view above the top,
				// or more than two blocks below the bottom.
				if (scrollTop > maryo.Y + virtualHeight * 0.4 
				    || maryo.Y > scrollTop + virtualHeight+ blockHeight*2) {
					scrollTop = maryo.Y - virtualHeight/2;
				}
				if (goalFlag != null)
				if (CheckScreen(goalFlag) < 0) {
					scrollLeft += autoScrollX;
					scrollTop += autoScrollY;
				}
				else {
					autoScrollX = 0;
					autoScrollY = 0;
				}
				
			}
			// プレイヤーが近づいたらスクロール
			double psx = (maryo.X - scrollLeft)/virtualWidth;
			double psy = (maryo.Y - scrollTop)/virtualHeight;
			if (psx > 0.45) {
				if (maryo.XCameraControl > 0 && gameStage.RightScroll
				    && autoScrollX == 0) {
					scrollLeft += maryo.XCameraControl;
				}
			}
			if (psx < 0.3) {
				if (maryo.XCameraControl < 0 && gameStage.LeftScroll
				    && autoScrollX == 0) {
					scrollLeft += maryo.XCameraControl;
				}
			}
			
			if (psy > 0.5) {
				if (maryo.YCameraControl > 0 && gameStage.DownScroll
				    && autoScrollY == 0) {
					scrollTop += maryo.YCameraControl;
				}
			}
			if (psy < 0.4) {
				if (maryo.YCameraControl < 0 && gameStage.UpScroll
				    && autoScrollY == 0) {
					scrollTop += maryo.YCameraControl;
				}
			}
			
			// Clamps min first and then max, so the max wins if the two cross.
			if (scrollLeft < scrollXmin) scrollLeft = scrollXmin;
			if (scrollLeft > scrollXmax) scrollLeft = scrollXmax;
			if (scrollTop < scrollYmin) scrollTop = scrollYmin;
			if (scrollTop > scrollYmax) scrollTop = scrollYmax;
		}

		public int CheckScreen(MCharacter m) {
			return CheckScreen(m.X, m.Y, m.SpriteWidth, m.SpriteHeight);
		}
		public int CheckScreen(Sprite s) {
			return CheckScreen(s.X, s.Y, s.Width, s.Height);
		}
		/// <summary>
		/// Returns 1 when the box overlaps the view widened by a quarter view on every side, and -1
		/// otherwise. With a 512-wide view at scrollLeft 0, any x from -128 - w up to 640 counts.
		/// </summary>
		public int CheckScreen(double x, double y, double w, double h) {
			if (x + w < scrollLeft -virtualWidth*0.25) return -1;
			if (y + h < scrollTop -virtualHeight*0.25) return -1;
			if (x > scrollLeft +virtualWidth*1.25) return -1; 
			if (y > scrollTop + virtualHeight*1.25) return -1;
			return 1;
		}

		/// <summary>
		/// Block-grid form: x and y are cell indexes, so (3, 5) with 32-unit blocks creates the
		/// object at (96, 160).
		/// </summary>
		public MCharacter CreateXYBlockObject(int code, double x, double y, int option) {
			return CreateObject (code, x * blockWidth, y * blockHeight, option);
		}
		public MCharacter CreateObject(int code, double x, double y, int option) {
			return CreateObject (code, x, y, option, others);
		}
		/// <summary>
		/// Codes not listed leave m as dummyObject. m is added to the group only when its Mind is
		/// not Dummy. Firebar codes go to CreateEnemy and so join enemies, whatever group was
		/// passed.
		/// </summary>
		public MCharacter CreateObject(int code, double x, double y, int option, ObjGroup group) {
			MCharacter m = dummyObject;
			switch(code) {
				// Enemy
				case CharCode.FirebarR:
				case CharCode.FirebarL:
				case CharCode.FirebarLR:
				case CharCode.FirebarLL:
					return CreateEnemy(code, x, y, option);
				case CharCode.JumpBlock:
					// JumpBlock
					m = new JumpBlock(this, x, y, code, option);
					break;
				case CharCode.BalanceLift:
					m = new BalanceLift(this, x, y, code, option);
					break;
				case CharCode.LiftUp:
				case CharCode.LiftDown:
				case CharCode.LiftLeft:
				case CharCode.LiftRight:
				case CharCode.LiftFall:
				case CharCode.LiftRise:	
				case CharCode.LiftUpDown:
				case CharCode.LiftLR:
				case CharCode.Kumo_Right:			//リフト
					m = new Lift(this, x, y, code, option);
					break;

				case CharCode.DokanUp:
				case CharCode.DokanDown:
				case CharCode.DokanLeft:
				case CharCode.DokanRight:
				case CharCode.TsutaUp:
					m = new WarpHall(this, x, y, code, option);
					break;

				case CharCode.Kinoko:
				case CharCode.Flower:
				case CharCode.Star:
				case CharCode.Iget:
				case CharCode.Tsuta:
					// Code"3" Means Items
					m = new Item(this, x, y, code, option);
					break;
				case CharCode.TenCoin:
                    		m = new TenCoinBlock(this, x, y, code, option);
					break;
				case CharCode.BounceBlock:
					// Code"2" Means Upper Block
                		m = new BounceBlock(this, x, y, code, option);
					break;
				//ゴールデンアクス
				case CharCode.GoldenAxe:
					m = new GoldenAxe(this, x, y, code, option);
					break;
				//キャッスルフラッグ
				case CharCode.Castle:
				case CharCode.CastleExcellent:
					m = new Castle(this, x, y, code, option);
					break;
				//プリンセス
				case CharCode.Princess:
					m = new Princess(this, x, y, code, option);
					break;
				default:
					break;
			}
			if (m.Mind != Mind.Dummy)
				m.GroupEntry (group);
			return m;
		}
		public MCharacter CreateXYBlockEnemy(int code, double x, double y, int option) {
			return CreateEnemy(code, x * blockWidth, y * blockHeight, option);
		}
		public MCharacter CreateEnemy(int code, double x, double y, int option) {
			return CreateEnemy(code, x, y, option, enemies);
		}	
		public MCharacter CreateEnemy(int code, double x, double y, int option, ObjGroup group) {
			MCharacter m = dummyObject;
			// In ura mode Chubo is replaced by KameBK, and every created enemy moves twice as fast
			// horizontally.
			if (uraMode && code == CharCode.Chubo) code = CharCode.KameBK;
			switch(code) {
				case CharCode.Chubo:
				// Enemy
					m = new Chubo(this, x, y, code, option);
					break;
				case CharCode.KameGR:
				case CharCode.KameRD:
				case CharCode.KameBK:
					m = new Kame(this, x, y, code, option);
					break;
				case CharCode.Pata:
				case CharCode.PataV:
				case CharCode.PataH:
					m = new Pata(this, x, y, code, option);
					break;
				case CharCode.PakkunGR:
				case CharCode.PakkunRD:
					m = new MonsterFlower(this, x, y, code, option);
					break;
				case CharCode.CannonBall:
				case CharCode.Sakana:
				case CharCode.Tobiuo:
				case CharCode.Ika:
				case CharCode.Tamago:
				case CharCode.KamezoBreath:
					m = new CannonBall(this, x, y, code, option);
					break;

				//Toge
				case CharCode.Toge:
					m = new Toge(this, x, y, code, option);
					break;
				//Cannon
				case CharCode.Cannon:
					m = new Cannon(this, x, y, code, option);
					break;
				case CharCode.HammerBaki:
					m = new HammerBaki(this, x, y, code, option);
					break;
				case CharCode.Kumozo:
					m = new Kumozo(this, x, y, code, option);
					break;
				//炎っぽいバブル
				case CharCode.FireBubble:
					m = new FireBubble(this, x, y, code, option);
					break;
				case CharCode.Kamezo:
					m = new Kamezo(this, x, y, code, option);
					break;
				case CharCode.FirebarR: //火の棒
				case CharCode.FirebarL:
				case CharCode.FirebarLR:
				case CharCode.FirebarLL:
					m = new FireBar(this, x, y, code, option);
					break;
				case CharCode.Hammer:
					m = new Hammer(this, x, y, code, option);
					break;
				case 4241:
					break;
			}
			// Unlisted codes also leave m as dummyObject here.
			if (m != null && m.Mind != Mind.Dummy) {
				if (uraMode) m.XMove *= 2;
				m.GroupEntry (group);
			}
			return m;
		}
		
		//"Effect"strongなObjCharacterを作成
		public MCharacter CreateEffect(int code, double x, double y, int option) {
			return CreateEffect(code, x, y, option, effects);
		}
		public MCharacter CreateEffect(int code, double x, double y, int option, ObjGroup group) {
			// bx and by snap (x, y) down to the corner of its block; for example, x 70 with
			// 32-unit blocks gives 64. Only the bouncing coin uses them.
			double bx = Math.Floor(x/blockWidth) * blockWidth;
			double by = Math.Floor(y/blockHeight) * blockHeight;
			MCharacter m = dummyObject;
			switch (code) {
				case CharCode.ScoreEffect:
					//Show Score
					m =  new EffectObject(this, x, y, code, option);
					if (m != null) {
						m.Sprite.Text = option+"";
						((EffectObject)m).ActionCnt = 10;
						m.YMove = -10.1;
						m.YAccel = 1;
					}
					break;
					
				case CharCode.DyingEffect:
					//Shounen_Dying
					m = new DyingCharacter(this, x, y, code, option);
					break;
				case CharCode.BounceCoinEffect:
					// BlockSplash
					m = new EffectObject(this, x, y, code, option);
					if (m != null) {
						((EffectObject)m).ActionCnt = 10;
						m.YMove = -30;
						m.YAccel = 4;
						m.X=bx;
						m.Y=by;
						m.Sprite.BitmapImageName = this.GetBlockImageName(Blocks.Coin);
						m.Z = Zindex.BasicZ;
					}
					break;
				case CharCode.HanabiEffect:
					// FIREWORKS
					m = new EffectObject(this, x, y, code, option);
					((EffectObject)m).ActionCnt = 10;
					m.SetSize (32, 32);
					m.Face = GetImageID ("img/hanabi.gif");
					break;
				case CharCode.AwaEffect:
					// AWA
                    		m = new EffectObject(this, x, y, code, option);
					((EffectObject)m).ActionCnt = 80;
					m.YAccel = -0.1;
					m.X = x - 8;
					m.Y = y + 8;
					m.Face = GetImageID ("img/awa.gif");
					m.SetSize (16, 16);
					m.Z = 90;
					break;
				
				// The dust star is a ScoreEffect message made through CreateMessage, then given
				// the score font and a yellow colour.
				case CharCode.DustEffect:
					// Star
						m = CreateMessage ("★", x, y);
						m.Sprite.Font = scoreFont;
						m.Sprite.Color = Color.Yellow;
						break;
					case CharCode.BounceEffect:
						// Connetion
						m = new BounceBlock(this, x, y, code, option);
						break;
					case CharCode.BrokenEffect:
						// Red-Connetion Breaking
						m = new BrokenBlock(this, x, y, code, option);
						break;
					case CharCode.ShadowCharacterEffect:
						// Shadow Character
						m = new ShadowCharacter(this, x, y, code, option);
						break;
			}
			if (m.Mind != Mind.Dummy)
				m.GroupEntry (group);
			return m;
		}

		public MCharacter CreateMessage(string str, double x, double y) {
			return CreateMessage (x, y, str);
		}
		/// <summary>
		/// Creates a ScoreEffect whose text is replaced by str. The two overloads differ only in
		/// argument order.
		/// </summary>
		public MCharacter CreateMessage(double x, double y, string str) {
			MCharacter m = CreateEffect(CharCode.ScoreEffect, x, y, 0);
			m.Sprite.Text = str;
			return m;
		}
		
		public MCharacter CenterMessage(string str, double y) {
			return CenterMessage (str, y, 3000);
		}
		public MCharacter CenterMessage(string str, double y, int showtime) {
			return CenterMessage (str, y, showtime, infoFont);
		}
		/// <summary>
		/// The width measured with graphics is in screen pixels, so it is divided by wx. Example:
		/// 256 pixels at wx 2 is 128 units, so in a 512 view x is scrollLeft + 192. y is relative
		/// to the view top, and motion is cleared so the text holds still for showtime.
		/// </summary>
		public MCharacter CenterMessage(string str, double y, int showtime, Font font) {
			double wt = graphics.MeasureString (str, font).Width/wx;
			double x = scrollLeft + ((virtualWidth - wt)/2);
			double yy = scrollTop +y;
			EffectObject m = (EffectObject)CreateEffect(CharCode.ScoreEffect, x, yy, 0);
			m.Sprite.Text = str;

			m.Sprite.Font = font;
			m.YMove = 0;
			m.XMove = 0;
			m.YAccel = 0;
			m.ActionCnt = showtime; 
			return m;
		}
		
		/// <summary>
		/// Shows the stage's two info lines. The first is moved to scrollLeft + virtualHeight/2 and
		/// accelerates left, and the second starts at the view bottom and accelerates upward.
		/// </summary>
		void showInfoText() {
			MCharacter m = this.CenterMessage (gameStage.InfoText1, virtualHeight*0.2);
			m.XAccel = -0.1;
			m.X = scrollLeft + virtualHeight/2;
			m = this.CenterMessage (gameStage.InfoText2, virtualHeight);
			m.YAccel = -0.1;
		}
		// ときどき出てくるのを作るやつ
		public void CallEnemy() {
			// Periodic spawner, called once per play tick. Nothing spawns while mozaic is positive
			// or once the goal flag is within CheckScreen range.
			if (this.mozaic >0) return;
			if (goalFlag != null && CheckScreen(goalFlag) > 0) return;
			MCharacter m = null;
			//魚
			if (gameStage.Sakanakana) CallEnemy(CharCode.Sakanakana, 0, 0);
			// The post-decrement means a count of 0 still spawns this tick. The count is refilled
			// to M(callEnemyRate)+10 only when something was created; after a refused spawn it
			// stays negative, so the next tick tries again. If several stage flags are set, each
			// one is called and m keeps the last result.
			if (callEnemyCnt-- <= 0) {
				if (gameStage.RandomEnemy) {
					m = CallEnemy (-1, 0, 0);
				} else {
					if (gameStage.KamezoBreath) m = CallEnemy (CharCode.KamezoBreath, 0, 0);
					if (gameStage.Tobiuo) m = CallEnemy (CharCode.Tobiuo, 0, 0);
					if (gameStage.CannonBall) {
						m = CallEnemy (CharCode.CannonBall, 0, 0);
					}
				}
				if (m != null) {
					callEnemyCnt =M(callEnemyRate)+10;
				}
			
			}
		}

		public MCharacter CallEnemy(int code) {
			return CallEnemy (code, 0, 0);
		}
		/*画面右端から敵キャラを呼び出す*/
		public MCharacter CallEnemy(int code, double x, double y) {
			// Spawns code at the edge of the view; for the codes handled below, the caller's x and
			// y are replaced. It returns null once LiveCannonCnt reaches the limit, which is 30 on
			// the title screen.
			int[] codelist = {
				CharCode.KamezoBreath, 
				CharCode.CannonBall, 
				CharCode.Sakanakana, 
				CharCode.Tobiuo, 
				CharCode.KamezoBreath, 
				CharCode.CannonBall, 
				CharCode.Sakanakana, 
				CharCode.Tobiuo, 
				CharCode.Sakana, 
				CharCode.Ika
			};
			// dir has 11 entries while codelist has 10; the chosen value is passed to the spawned
			// enemy as its option and, for CannonBall, Sakana and Ika, picks the spawn side: -1 spawns past
			// the right edge, anything else left of the view.
			int[] dir = {1,-1,1,-1,1,1,-1,1,-1,-1,1};

			double sl = scrollLeft;
			double sr = sl + virtualWidth;

			Player pl = GetPlayerObject(0);
			int side = dir[M(dir.Length)];
			double yy = pl.Y;

			int livemax = EnemyParameter.LiveCannonMax;
			if (mode == Title) livemax = 30;

			if (EnemyParameter.LiveCannonCnt >= livemax) {
				return null;
			}

			//BulletBillCaller
			if (code == CharCode.CannonBall) {
				// Example: with the view spanning 1000 to 1512, side -1 puts the ball at 1562 and
				// any other side at 918. y is snapped to the block row of the player's Y, shifted
				// by M(6)-3 rows.
				x = side == -1 ? (sr+50) : (sl-82);
				y = Math.Floor((yy + (M(6)-3) * blockHeight) / blockHeight) * blockHeight;//0-3*64=-192へ
				return CreateEnemy(CharCode.CannonBall, x, y, side);
			}
			if (code == CharCode.Sakanakana) {
				int n = M(100);
				// Ika is chosen when M(100) is above 65, about a third of the time, and Sakana
				// otherwise. The result can be null once the live cannon limit is reached.
				MCharacter m = CallEnemy(n > 65 ? CharCode.Ika : CharCode.Sakana, x, y);
					m.ScreenDrop = true;
				return m;
			}
			//Watergun
			if (code == CharCode.Sakana || code == CharCode.Ika) {
				x = side == -1 ? (sr) : (sl-32);
				// y lies in the middle band of the view: scrollTop plus a tenth of the view height
				// plus M of 0.8 of the view height.
				y = M(virtualHeight*0.8) + scrollTop + virtualHeight*0.1;
				return CreateEnemy(code, x, y, side);
				
			}
			//TobiUo
			if (code == CharCode.Tobiuo) {
				// Starts 3 units above the view bottom. x is M(half view) past a quarter view left
				// of the view when side is above 0, and past three quarters into the view
				// otherwise.
				int offset = M(virtualWidth/2);
				double cx = 0;
				if (side > 0) {
					cx = offset + scrollLeft - virtualWidth*0.25;
				}
				else {
					cx = offset + scrollLeft + virtualWidth*0.75;
				}
				double cy = scrollTop + virtualHeight - 3;
				return CreateEnemy(CharCode.Tobiuo, cx, cy, side);
			}
			// A code not handled above, such as the -1 from random spawning, picks an entry of
			// codelist and calls this method again with it.
			if (code == CharCode.KamezoBreath) {
				// Always spawns from the right, 50 past the edge and within two rows of the
				// player, and never above the view top.
				x = sr + 50;
				y = yy + (M(4)-2)*blockHeight;
				if (y < scrollTop) y = scrollTop;
				return CreateEnemy(CharCode.KamezoBreath, x, y, 0);
				
			} int k = M(codelist.Length);
			
			//service
			return CallEnemy(codelist[k], x, y);
		}
		
	//--------- Util Functions
		public void DBG(string str) {
			Console.Write(str);

		}
		public void DBGn(string str) {
			Console.WriteLine(str);
		}
	//--------- Clean Up Functions
		public void Dispose() {
			// Empties the groups, then releases the score board, the image loader and the Direct3D
			// objects made by initMDX. The device itself is not disposed here.
			enemies.Clear();
			others.Clear();
			effects.Clear();
			scoreBoard.Dispose();
			iLoader.Dispose();
			if (dxSprite != null) dxSprite.Dispose();
			if (render != null) render.Dispose();
			if (offSurface != null) offSurface.Dispose();
			if (offTexture  != null) offTexture.Dispose();
		}
		
		
		//Util Functions
		public Texture GetTextureData (int n) {
			return iLoader.GetTextureData(n);
		}
		
		/// <summary>
		/// Adopts the new device and rebuilds the targets at the size the last initMDX stored in
		/// screenRect.
		/// </summary>
		public void ResetDevice(Microsoft.DirectX.Direct3D.Device dev) {
			device = dev;
			initMDX(screenRect.Width, screenRect.Height);
		}
		
		public void ResetDevice() {
			initMDX(screenRect.Width, screenRect.Height);
		}
		/// <summary>
		/// Recreates the off-screen texture, its surface, the RenderToSurface helper and the sprite
		/// batch on the current device, disposing any previous ones, and hands the new sprite to
		/// Sprite and GameStage. Without a usable device it returns early, and screenRect keeps its
		/// old size.
		/// </summary>
		void initMDX(int w, int h) {
			if (device == null) return;
			if (device.Disposed) return;
			if (offTexture != null) offTexture.Dispose();
			offTexture = new Texture(device,
			                         w, h, 1, Usage.RenderTarget, Format.X8R8G8B8,
			                         Pool.Default);
			
			if (render != null) render.Dispose();
			render = new RenderToSurface(device,
			                             w, h, Format.X8R8G8B8, false, DepthFormat.Unknown);
			
			if (offSurface != null) offSurface.Dispose();
			offSurface = offTexture.GetSurfaceLevel(0);
			
			if (dxSprite != null) dxSprite.Dispose();
			dxSprite=new Microsoft.DirectX.Direct3D.Sprite(device);
			Sprite.DxSprite = dxSprite;
			GameStage.DxSprite = dxSprite;
			
			scaleMatrix.Scale (1, 1, 1);
			
			
			
			screenRect.Width = w;
			screenRect.Height = h;
			
			// The device keeps one disposing handler across resets; the sprite and render target
			// are new each call.
			device.Disposing -= new EventHandler(onDeviceDisposing);
			device.Disposing += new EventHandler(onDeviceDisposing);
			dxSprite.Lost += new EventHandler(onSpriteLost);
			render.Lost += new EventHandler(onRenderLost);
		}
		
		void onSpriteLost (Object o,  EventArgs e ){
		}
		
		void onRenderLost (Object o,  EventArgs e ) {
		}
		
		/// <summary>
		/// Frees the render helper, surface and sprite batch that initMDX created on this device.
		/// </summary>
		void onDeviceDisposing (Object o,  EventArgs e ) {
			if (render != null) render.Dispose();
			if (offSurface != null) offSurface.Dispose();
			if (dxSprite != null) dxSprite.Dispose();
		}

	}//end class
}//end namespace
