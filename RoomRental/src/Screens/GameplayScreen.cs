/*
 * Runs one match of a turn-based board game in which players place walls on a grid of cells.
 * LoadContent reads board size, seat count, difficulty and mode from the saved options, builds the
 * game state, registers it and a fixed camera as game services, then creates players and avatars.
 * Each Update first syncs sign-ins and bot or human seats, then asks the current player for a
 * turn, executes it once finished and reacts to its score with sounds, vibration and avatar moods.
 * Draw reuses one cube vertex buffer under per-item world matrices, all turned by the shared
 * xRotation and yRotation view angles, then overlays the HUD. LoadContent has to run before Update
 * or Draw, since it sets the state both of them read.
 */
namespace RoomRental.Screens {
	using System;
	using System.Globalization;
	using System.IO;
	using ObnoRen;
	using ObnoRen.Cameras;
	using ObnoRen.Input;
	using ObnoRen.Menu;
	using ObnoRen.Storage;
	using Microsoft.Xna.Framework;
	using Microsoft.Xna.Framework.Audio;
	using Microsoft.Xna.Framework.Content;
	using Microsoft.Xna.Framework.Graphics;
	using Microsoft.Xna.Framework.GamerServices;
	using Microsoft.Xna.Framework.Input;

	using RoomRental.Classes;
	using RoomRental.GameComponents;
	using RoomRental.Interfaces;

	/// <summary>
	/// This screen implements the actual game logic.
	/// </summary>
	internal class GameplayScreen : GameScreen {
		#region Fields

		/// <summary>
		/// One avatar per seat, indexed like gameState.Players; positions are in cell units, where
		/// -1 and Width or Height lie just outside the board edges.
		/// </summary>
		Avatar[] avatars;

		/// <summary>
		/// Single effect that InitBasicEffect reconfigures before every cube draw, so no world
		/// matrix, colour or texture from an earlier draw carries over.
		/// </summary>
		BasicEffect basicEffect;
		/// <summary>
		/// Seat colours indexed by seat number, so InitPlayers and CheckPlayers can colour at most
		/// four seats.
		/// </summary>
		Color[] playerColor;
		ContentManager content;
		FixedCamera camera;
		GameState gameState;
		IGameOptions gameOptions;
		InputState inputState;
		int difficulty;
		int playerCount;
		SpriteFont hudFont;
		Texture2D bonusTexture;
		Texture2D doublerTexture;
		Texture2D floorTexture;
		Texture2D sandBoxTexture;
		Texture2D wallTexture;
		Texture2D wallpaperTexture;
		Texture2D woodenFloorTexture;
		/// <summary>
		/// Turn returned by the current player on the last active Update; it stays null until then,
		/// which is why Draw checks it before drawing the cells.
		/// </summary>
		Turn turn;
		/// <summary>
		/// The wall buffer holds the 8-unit cube reused for every board item; the floor buffer
		/// holds a board-sized cube whose texture coordinates only span 0.01.
		/// </summary>
		VertexBuffer floorVertexBuffer;
		VertexBuffer wallVertexBuffer;
		VertexDeclaration floorVertexDeclaration;
		VertexDeclaration wallVertexDeclaration;
		VertexPositionNormalTexture[] floorVertices;
		VertexPositionNormalTexture[] wallVertices;
		/// <summary>
		/// Total game time in milliseconds when controller vibration last started; Update stops the
		/// vibration once more than 200 ms have passed.
		/// </summary>
		double vibrationStarted;
		/// <summary>
		/// Rate of the end-game spin in radians per elapsed millisecond; each end-game update
		/// multiplies it by 1.001, with a cap of 0.0005.
		/// </summary>
		float speed = 0.0001f;
		/// <summary>
		/// View angles applied last to every world matrix; they are swapped with the current Turn
		/// on each active Update, so a player can turn the whole board.
		/// </summary>
		float yRotation = -0.193f;
		float xRotation = -0.274f;

		#endregion Fields

		#region Initialization

		/// <summary>
		/// Constructor.
		/// </summary>
		internal GameplayScreen() {
			// The screen fades in and out over half a second whenever the screen manager adds or
			// removes it.
			this.TransitionOnTime = TimeSpan.FromSeconds(0.5);
			this.TransitionOffTime = TimeSpan.FromSeconds(0.5);
		}

		/// <summary>
		/// Load graphics content for the game.
		/// </summary>
		public override void LoadContent() {
			// content has to be assigned before LoadTextures, which loads every texture through
			// it.
			content = this.ScreenManager.Game.Content;
			this.LoadTextures();
			gameOptions = (IGameOptions)ScreenManager.Game.Services.GetService(typeof(IGameOptions));
			playerColor = new Color[4];
			playerColor[0] = Color.Blue;
			playerColor[1] = Color.Red;
			playerColor[2] = Color.Green;
			playerColor[3] = Color.Purple;
			// If SaveInfo is not a RoomRentalSaveInfo, the as cast yields null and this member
			// access throws.
			int width = (gameOptions.SaveInfo as RoomRentalSaveInfo).Width;
			int height = (gameOptions.SaveInfo as RoomRentalSaveInfo).Height;
			playerCount = (gameOptions.SaveInfo as RoomRentalSaveInfo).Players;
			avatars = new Avatar[playerCount];
			difficulty = (gameOptions.SaveInfo as RoomRentalSaveInfo).Difficulty;
			int mode = (gameOptions.SaveInfo as RoomRentalSaveInfo).Mode;
			// The larger board side sizes the floor cube and pulls the camera back so the whole
			// board fits; a 6x4 board gives scalar 6, a camera at (0, 60, 48) and a target of (0,
			// 0, 6).
			int scalar = Math.Max(height, width);
			gameState = new GameState(playerCount, width, height);
			// Mode 1 scatters special cells in mirrored groups: each pass picks (x, y) and writes
			// it together with (w-x, y), (x, h-y) and (w-x, h-y), so the layout is symmetric
			// across both axes. Doubler cells get Doubler 2 and Value 0, and bonus cells get Value
			// 10 and Doubler 1, so a later bonus pick can overwrite an earlier doubler. The pass
			// count is the first integer not below sqrt(area)/2: an 8x8 board gives exactly 4
			// passes, and a 6x4 board gives sqrt(24)/2 ≈ 2.45, so 3 passes.
			if (mode == 1) {
				for (int i = 0; i < Math.Sqrt(height * width) / 2; i++) {
					int w = width - 1;
					int h = height - 1;
					int x = this.ScreenManager.Rand.Next(w);
					int y = this.ScreenManager.Rand.Next(h);
					gameState.BoardState.Cells[x][y].Doubler = 2;
					gameState.BoardState.Cells[x][y].Value = 0;
					gameState.BoardState.Cells[w - x][y].Doubler = 2;
					gameState.BoardState.Cells[w - x][y].Value = 0;
					gameState.BoardState.Cells[x][h - y].Doubler = 2;
					gameState.BoardState.Cells[x][h - y].Value = 0;
					gameState.BoardState.Cells[w - x][h - y].Doubler = 2;
					gameState.BoardState.Cells[w - x][h - y].Value = 0;
					x = this.ScreenManager.Rand.Next(w);
					y = this.ScreenManager.Rand.Next(h);
					gameState.BoardState.Cells[x][y].Value = 10;
					gameState.BoardState.Cells[x][y].Doubler = 1;
					gameState.BoardState.Cells[w - x][y].Value = 10;
					gameState.BoardState.Cells[w - x][y].Doubler = 1;
					gameState.BoardState.Cells[x][h - y].Value = 10;
					gameState.BoardState.Cells[x][h - y].Doubler = 1;
					gameState.BoardState.Cells[w - x][h - y].Value = 10;
					gameState.BoardState.Cells[w - x][h - y].Doubler = 1;
				}

			}
			hudFont = content.Load<SpriteFont>(@"Fonts\gamefont");
			basicEffect = new BasicEffect(this.ScreenManager.GraphicsDevice);
			// Half-extents of 4 make an unscaled cube 8 units wide, which matches the 8-unit cell
			// pitch used by every position formula.
			wallVertices = InitCubeVertices(4.0f, 4.0f, 4.0f, 1.0f);
			wallVertexBuffer = InitWallVertexBuffer(wallVertices);
			wallVertexDeclaration = VertexPositionNormalTexture.VertexDeclaration;
			floorVertices = InitCubeVertices(30.0f * scalar, 1.0f, 30.0f * scalar, 0.01f);
			floorVertexBuffer = InitWallVertexBuffer(floorVertices);
			floorVertexDeclaration = VertexPositionNormalTexture.VertexDeclaration;
			// Any game state or camera left registered by an earlier match is replaced, so
			// services always resolve to this screen's objects.
			this.AddUniqueService(typeof(IGameState), gameState);
			// InitPlayers needs gameOptions, gameState and playerColor, so it has to run after
			// they are set.
			this.InitPlayers(width, height);
			camera = new FixedCamera(this.ScreenManager.Game);
			camera.Position = new Vector3(0.0f, 10.0f * scalar, 8.0f * scalar);
			camera.Target = new Vector3(0.0f, 0.0f, scalar);
			this.ScreenManager.Game.Components.Add(camera);
			this.AddUniqueService(typeof(ICamera), camera);
			// Each avatar starts with a random look. If a signed-in gamer's controller matches the
			// seat's configured index, that gamer's own avatar is fetched instead, and the Begin
			// call followed at once by End blocks until it arrives.
			for (int i = 0; i < gameState.Players.GetLength(0); i++) {
				avatars[i] = new Avatar();
				avatars[i].Description = AvatarDescription.CreateRandom();
				for (int j = 0; j < Gamer.SignedInGamers.Count; j++) {
					if ((int)Gamer.SignedInGamers[j].PlayerIndex == gameOptions.PlayerIndex[i]) {
						IAsyncResult result = AvatarDescription.BeginGetFromGamer(Gamer.SignedInGamers[j], null, null);
						avatars[i].Description = AvatarDescription.EndGetFromGamer(result);
					}
				}
				avatars[i].Renderer = new AvatarRenderer(avatars[i].Description);
			}
			for (int i = 0; i < playerCount; i++) {
				
				avatars[i].Animation = new AvatarAnimation(AvatarAnimationPreset.Stand);
				
			}
			// Seats stand one cell outside the board, centred on an edge and rotated to face
			// inward: seat 0 before row 0, seat 1 past the last column, seat 2 past the last row
			// and seat 3 before column 0. Three seats drop the far-row place, and two seats face
			// each other across the columns. A Width of 8 gives a centre of (8-1)/2 = 3.5.
			if (this.playerCount == 4) {
				avatars[0].Position = new Vector2((gameState.BoardState.Width - 1) / 2.0f, -1.0f);
				avatars[0].Rotation = MathHelper.Pi;
				avatars[1].Position = new Vector2(gameState.BoardState.Width, (gameState.BoardState.Height - 1) / 2.0f);
				avatars[1].Rotation = MathHelper.PiOver2;
				avatars[2].Position = new Vector2((gameState.BoardState.Width - 1) / 2.0f, gameState.BoardState.Height);
				avatars[2].Rotation = 0.0f;
				avatars[3].Position = new Vector2(-1, (gameState.BoardState.Height - 1) / 2.0f);
				avatars[3].Rotation = -MathHelper.PiOver2;
			} else if (this.playerCount == 3) {
				avatars[0].Position = new Vector2((gameState.BoardState.Width - 1) / 2.0f, -1.0f);
				avatars[0].Rotation = MathHelper.Pi;
				avatars[1].Position = new Vector2(gameState.BoardState.Width, (gameState.BoardState.Height - 1) / 2.0f);
				avatars[1].Rotation = MathHelper.PiOver2;
				avatars[2].Position = new Vector2(-1, (gameState.BoardState.Height - 1) / 2.0f);
				avatars[2].Rotation = -MathHelper.PiOver2;
			} else if (this.playerCount == 2) {
				avatars[0].Position = new Vector2(-1, (gameState.BoardState.Height - 1) / 2.0f);
				avatars[0].Rotation = -MathHelper.PiOver2;
				avatars[1].Position = new Vector2(gameState.BoardState.Width, (gameState.BoardState.Height - 1) / 2.0f);
				avatars[1].Rotation = MathHelper.PiOver2;
			}
			// once the load has finished, we use ResetElapsedTime to tell the game's
			// timing mechanism that we have just finished a very long frame, and that
			// it should not try to catch up.
			this.ScreenManager.Game.ResetElapsedTime();
		}


		/// <summary>
		/// Load graphics content for the game.
		/// </summary>
		private void LoadTextures() {
			floorTexture = content.Load<Texture2D>(@"Textures\Concrete");
			sandBoxTexture = content.Load<Texture2D>(@"Textures\Grass");
			wallTexture = content.Load<Texture2D>(@"Textures\Wall00");
			wallpaperTexture = content.Load<Texture2D>(@"Textures\paper");
			woodenFloorTexture = content.Load<Texture2D>(@"Textures\woodenfloor");
			bonusTexture = content.Load<Texture2D>(@"Textures\Bonus10");
			doublerTexture = content.Load<Texture2D>(@"Textures\Doubler");
		}

		/// <summary>
		/// Seats configured as PlayerAI.NotIngame become bots at the screen's difficulty, and all
		/// other seats become humans bound to that controller index and given the board size. The
		/// first turn goes to a random seat from 0 to playerCount-1.
		/// </summary>
		private void InitPlayers(int width, int height) {
			for (int i = 0; i < this.playerCount; i++) {
				if (gameOptions.PlayerIndex[i] == (int)PlayerAI.NotIngame) {
					gameState.Players[i] = new BotPlayer(difficulty);
					gameState.Players[i].Color = playerColor[i];
				} else {
					HumanPlayer p = new HumanPlayer(this.ScreenManager.Game, (PlayerIndex)gameOptions.PlayerIndex[i], width, height);
					p.Color = playerColor[i];
					gameState.Players[i] = p;
				}
			}
			gameState.PlayersTurn = this.ScreenManager.Rand.Next(this.playerCount);
			this.ScreenManager.UpdatePlayers();
		}

		/// <summary>
		/// Called on every Update. The first pass recomputes each seat's SignedIn flag and gamertag
		/// from the signed-in gamers; when a seat signs in, its avatar and gamer picture are loaded
		/// for the HUD, and when it signs out, it gets a random avatar back. The second pass swaps
		/// a seat between bot and human whenever the options disagree with the current seat type,
		/// keeping the score.
		/// </summary>
		private void CheckPlayers() {
			for (int i = 0; i < this.playerCount; i++) {
				int index = -1;
				// The old flag is captured before the reset so that sign-in and sign-out
				// transitions can be detected below.
				bool wasSignedIn = gameState.Players[i].SignedIn;
				gameState.Players[i].SignedIn = false;
				for (int j = 0; j < Gamer.SignedInGamers.Count; j++) {
					if (Gamer.SignedInGamers[j].PlayerIndex == (PlayerIndex)gameOptions.PlayerIndex[i]) {
						index = j;
						gameState.Players[i].SignedIn = true;
						gameState.Players[i].Name = Gamer.SignedInGamers[j].Gamertag;
					}
				}
				if (gameState.Players[i].SignedIn && !wasSignedIn) {
					IAsyncResult result = AvatarDescription.BeginGetFromGamer(Gamer.SignedInGamers[index], null, null);
					avatars[i].Description = AvatarDescription.EndGetFromGamer(result);
					avatars[i].Renderer = new AvatarRenderer(avatars[i].Description);
					Stream pictureStream = Gamer.SignedInGamers[index].GetProfile().GetGamerPicture();
					this.ScreenManager.PlayerTexture[i] = Texture2D.FromStream(this.ScreenManager.GraphicsDevice, pictureStream);
					// The picture stream is closed only after Texture2D.FromStream has read it
					// into a texture.
					pictureStream.Close();
				}
				if (!gameState.Players[i].SignedIn) {
					if (wasSignedIn) {
						avatars[i].Description = AvatarDescription.CreateRandom();
						avatars[i].Renderer = new AvatarRenderer(avatars[i].Description);
					}
				}
			}
			// Loops over the same saved Players count that playerCount was read from.
			for (int i = 0; i < (gameOptions.SaveInfo as RoomRentalSaveInfo).Players; i++) {
				if (gameOptions.PlayerIndex[i] == (int)PlayerAI.NotIngame && !gameState.Players[i].Bot) {
					int score = gameState.Players[i].Score;
					gameState.Players[i] = new BotPlayer(difficulty);
					gameState.Players[i].Color = playerColor[i];
					gameState.Players[i].Score = score;
				}
				// Any configured value below NotIngame is treated as a controller index, so a bot
				// sitting in such a seat is replaced by a human with the same score.
				if (gameOptions.PlayerIndex[i] < (int)PlayerAI.NotIngame && gameState.Players[i].Bot) {
					int score = gameState.Players[i].Score;
					HumanPlayer p = new HumanPlayer(this.ScreenManager.Game, (PlayerIndex)gameOptions.PlayerIndex[i], (gameOptions.SaveInfo as RoomRentalSaveInfo).Width, (gameOptions.SaveInfo as RoomRentalSaveInfo).Height);
					p.Color = playerColor[i];
					gameState.Players[i] = p;
					gameState.Players[i].Score = score;
				}
			}
		}

		/// <summary>
		/// GameServiceContainer.AddService throws if the type is already registered, so any
		/// existing provider is removed first.
		/// </summary>
		private void AddUniqueService(Type type, object provider) {
			if (this.ScreenManager.Game.Services.GetService(type) != null) {
				this.ScreenManager.Game.Services.RemoveService(type);
			}
			this.ScreenManager.Game.Services.AddService(type, provider);
		}

		/// <summary>
		/// Builds 12 triangles (two per face, 36 vertices in TriangleList order) for a box centred
		/// on the origin with half-extents x, y and z. DrawCube draws exactly these 12 primitives
		/// from vertex 0. textureTile sets the upper bound of the texture coordinates on every
		/// face.
		/// </summary>
		private static VertexPositionNormalTexture[] InitCubeVertices(float x, float y, float z, float textureTile) {
			VertexPositionNormalTexture[] cubeVertices = new VertexPositionNormalTexture[36];
			Vector3 a = new Vector3(-x, y, -z), b = new Vector3(-x, -y, -z), c = new Vector3(x, y, -z);
			Vector3 d = new Vector3(x, -y, -z), e = new Vector3(-x, y, z), f = new Vector3(x, y, z);
			Vector3 g = new Vector3(-x, -y, z), h = new Vector3(x, -y, z), i = new Vector3(0, 0, z);
			Vector3 j = new Vector3(0, 0, -z), k = new Vector3(0, y, 0), l = new Vector3(0, -y, 0);
			Vector3 m = new Vector3(-x, 0, 0), n = new Vector3(x, 0, 0);
			Vector2 textureTop = new Vector2(textureTile, 0), texturedBottom = new Vector2(0.0f, 0.0f);
			Vector2 textureBottomSlanted = new Vector2(textureTile, textureTile), textureTopSlanted = new Vector2(0, textureTile);
			// Front
			cubeVertices[0] = new VertexPositionNormalTexture(a, i, textureTop); cubeVertices[1] = new VertexPositionNormalTexture(b, i, textureBottomSlanted);
			cubeVertices[2] = new VertexPositionNormalTexture(c, i, texturedBottom); cubeVertices[3] = new VertexPositionNormalTexture(b, i, textureBottomSlanted);
			cubeVertices[4] = new VertexPositionNormalTexture(d, i, textureTopSlanted); cubeVertices[5] = new VertexPositionNormalTexture(c, i, texturedBottom);
			// Back
			cubeVertices[6] = new VertexPositionNormalTexture(e, j, texturedBottom); cubeVertices[7] = new VertexPositionNormalTexture(f, j, textureTop);
			cubeVertices[8] = new VertexPositionNormalTexture(g, j, textureTopSlanted); cubeVertices[9] = new VertexPositionNormalTexture(g, j, textureTopSlanted);
			cubeVertices[10] = new VertexPositionNormalTexture(f, j, textureTop); cubeVertices[11] = new VertexPositionNormalTexture(h, j, textureBottomSlanted);
			// Top
			cubeVertices[12] = new VertexPositionNormalTexture(a, k, textureBottomSlanted); cubeVertices[13] = new VertexPositionNormalTexture(f, k, texturedBottom);
			cubeVertices[14] = new VertexPositionNormalTexture(e, k, textureTop); cubeVertices[15] = new VertexPositionNormalTexture(a, k, textureBottomSlanted);
			cubeVertices[16] = new VertexPositionNormalTexture(c, k, textureTopSlanted); cubeVertices[17] = new VertexPositionNormalTexture(f, k, texturedBottom);
			// Bottom
			cubeVertices[18] = new VertexPositionNormalTexture(b, l, textureTop); cubeVertices[19] = new VertexPositionNormalTexture(g, l, textureBottomSlanted);
			cubeVertices[20] = new VertexPositionNormalTexture(h, l, textureTopSlanted); cubeVertices[21] = new VertexPositionNormalTexture(b, l, textureTop);
			cubeVertices[22] = new VertexPositionNormalTexture(h, l, textureTopSlanted); cubeVertices[23] = new VertexPositionNormalTexture(d, l, texturedBottom);
			// Left
			cubeVertices[24] = new VertexPositionNormalTexture(a, m, texturedBottom); cubeVertices[25] = new VertexPositionNormalTexture(g, m, textureBottomSlanted);
			cubeVertices[26] = new VertexPositionNormalTexture(b, m, textureTopSlanted); cubeVertices[27] = new VertexPositionNormalTexture(e, m, textureTop);
			cubeVertices[28] = new VertexPositionNormalTexture(g, m, textureBottomSlanted); cubeVertices[29] = new VertexPositionNormalTexture(a, m, texturedBottom);
			// Right
			cubeVertices[30] = new VertexPositionNormalTexture(c, n, textureTop); cubeVertices[31] = new VertexPositionNormalTexture(d, n, textureBottomSlanted);
			cubeVertices[32] = new VertexPositionNormalTexture(h, n, textureTopSlanted); cubeVertices[33] = new VertexPositionNormalTexture(f, n, texturedBottom);
			cubeVertices[34] = new VertexPositionNormalTexture(c, n, textureTop); cubeVertices[35] = new VertexPositionNormalTexture(h, n, textureTopSlanted);
			return cubeVertices;
		}

		/// <summary>
		/// Copies the vertex array into a new vertex buffer sized to its length; it is used for
		/// both the wall cube and the floor cube.
		/// </summary>
		private VertexBuffer InitWallVertexBuffer(VertexPositionNormalTexture[] vertices) {
			VertexBuffer v = new VertexBuffer(ScreenManager.GraphicsDevice, typeof(VertexPositionNormalTexture), vertices.Length, BufferUsage.None);
			v.SetData<VertexPositionNormalTexture>(vertices);
			return v;
		}


		/// <summary>
		/// Unload graphics content used by the game.
		/// </summary>
		public override void UnloadContent() {
			// Releases the graphics objects created in LoadContent and detaches the camera from
			// the game's component list.
			wallVertexBuffer.Dispose();
			floorVertexBuffer.Dispose();
			basicEffect.Dispose();
			this.ScreenManager.Game.Components.Remove(camera);
		}

		#endregion Initialization

		#region Update and Draw

		/// <summary>
		/// Updates the state of the game. This method checks the GameScreen.IsActive
		/// property, so the game will stop updating when the pause menu is active,
		/// or if you tab away to a different application.
		/// </summary>
		public override void Update(GameTime gameTime, bool otherScreenHasFocus,
													   bool coveredByOtherScreen) {
			// Runs even while another screen covers this one, so seat changes made in menus are
			// already applied by the time play resumes.
			CheckPlayers();
			TimeSpan currentTime = gameTime.TotalGameTime;
			// Stops the current human's vibration more than 200 ms after it started; a start at
			// 10,000 ms stops from 10,201 ms on.
			if (currentTime.TotalMilliseconds - vibrationStarted > 200 && !gameState.CurrentPlayer.Bot) {
				GamePad.SetVibration(((HumanPlayer)gameState.CurrentPlayer).PlayerIndex, 0.0f, 0.0f);
			}
			base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
			if (gameState.EndGame) {
				// At 16.7 ms per frame the first spin step is about 0.00167 rad; speed grows by
				// 0.1% per update and reaches its 0.0005 cap after roughly 1,610 updates.
				yRotation += (float)gameTime.ElapsedGameTime.TotalMilliseconds * speed;
				speed = MathHelper.Min(speed * 1.001f, 0.0005f);
			}
			if (this.IsActive) {
				// The screen's angles are pushed into the last turn before the next turn is
				// requested, and they are read back from the returned turn at the end of this
				// block.
				if (turn != null) {
					turn.XRotation = xRotation;
					turn.YRotation = yRotation;
				}
				// inputState is whatever HandleInput stored last; it is null if HandleInput has
				// not run yet.
				turn = gameState.CurrentPlayer.DetermineTurn(gameState, inputState);
				if (gameState.CurrentPlayer.Rotated) {
					this.ScreenManager.PlayEffect("RotateWall");
					gameState.CurrentPlayer.Rotated = false;
				}
				if (turn.Finished) {
					if (!gameState.CurrentPlayer.Bot) {
						GamePad.SetVibration(((HumanPlayer)gameState.CurrentPlayer).PlayerIndex, 0.0f, 0.0f);
					}
					// A negative score marks a rejected turn, which only plays an error sound; any
					// other score is added to the current player.
					int score = gameState.ExecuteTurn(turn);
					if (score < 0) {
						this.ScreenManager.PlayEffect("Error");
					} else {
						gameState.CurrentPlayer.Score += score;
						// maximum starts at 0, so moods stay unchanged while every score is 0.
						// Ties are all Happy: scores 3, 5 and 5 make seats 1 and 2 Happy and seat
						// 0 Sad.
						int maximum = 0;
						for (int i = 0; i < playerCount; i++) {
							if (gameState.Players[i].Score > maximum) {
								maximum = gameState.Players[i].Score;
							}
						}
						if (maximum > 0) {
							for (int i = 0; i < playerCount; i++) {
								if (gameState.Players[i].Score == maximum) {
									avatars[i].State = AvatarState.Happy;
								} else {
									avatars[i].State = AvatarState.Sad;
								}
							}
						}
						// Every seat tied at the top score wins, and the end-of-game screen is
						// pushed on top of this one.
						if (gameState.EndGame) {
							for (int i = 0; i < playerCount; i++) {
								if (gameState.Players[i].Score == maximum) {
									avatars[i].State = AvatarState.Win;
									avatars[i].WinAnimation();
								} else {
									avatars[i].State = AvatarState.Lose;
								}
							}
							this.ScreenManager.PlayEffect("Winning");
							ScreenManager.AddScreen(new EndOfGameScreen(), null);
						} else if (score == 0) {
							this.ScreenManager.PlayEffect("PlaceWall");
							if (!gameState.CurrentPlayer.Bot) {
								HumanPlayer p = (HumanPlayer)gameState.CurrentPlayer;
								p.xRotation = xRotation;
								p.yRotation = yRotation;
								GamePad.SetVibration(p.PlayerIndex, gameOptions.SaveInfo.Vibration,
									gameOptions.SaveInfo.Vibration);
								vibrationStarted = gameTime.TotalGameTime.TotalMilliseconds;
							}
						} else {
							this.ScreenManager.PlayEffect("CompleteRoom");
						}
					}
				}
				// Whatever rotation the player applied this frame becomes the view used by Draw.
				xRotation = turn.XRotation;
				yRotation = turn.YRotation;
			}
			// Avatars keep animating on every update, including while the screen is inactive.
			for (int i = 0; i < playerCount; i++) {
				avatars[i].Update(gameTime.ElapsedGameTime);
			}
		}

		/// <summary>
		/// Lets the game respond to player input. Unlike the Update method,
		/// this will only be called when the gameplay screen is active.
		/// </summary>
		public override void HandleInput(InputState input) {
			// The input is stored for Update, which passes it on to the current player's
			// DetermineTurn.
			this.inputState = input;
			if (input == null) {
				throw new ArgumentNullException("input");
			}
			PlayerIndex pi = (PlayerIndex)ControllingPlayer;
			GamePadState gps = input.CurrentGamepadStates[pi];
			// This is true only on the frame the controlling pad goes from connected to
			// disconnected.
			bool gamePadDisconnected = !gps.IsConnected && input.GamepadWasConnected[pi];
			if (input.IsPauseGame(ControllingPlayer) || gamePadDisconnected) {
				ScreenManager.AddScreen(new PauseMenuScreen(), ControllingPlayer);
			}
		}

		/// <summary>
		/// r selects the cell side. Sides 0 and 2 shift along board y (world z) by ±centerToWall
		/// and are rotated 90° about Y, while sides 1 and 3 shift along x. Positions are centred on
		/// the board with an 8-unit pitch: for Width 5, x 0, side 3 and centerToWall 0.5, xBorder =
		/// -16 + 0 - 4 = -20.
		/// </summary>
		private Matrix CalculateWallPosition(float x, float y, int r, float height, float centerToWall, float thickness) {
			float xOffset = 0, yOffset = 0, rotationOffset = 0;
			if (r == 0 || r == 2) {
				rotationOffset += MathHelper.ToRadians(90);
			}
			if (r == 0) {
				yOffset += centerToWall;
			}
			if (r == 1) {
				xOffset += centerToWall;
			}
			if (r == 2) {
				yOffset -= centerToWall;
			}
			if (r == 3) {
				xOffset -= centerToWall;
			}
			float xBorder = -(gameState.BoardState.Width - 1) * 4 + x * 8 + xOffset * 8;
			float yBorder = -(gameState.BoardState.Height - 1) * 4 + y * 8 + yOffset * 8;
			// The cube's y extent of ±4 scaled by height, raised by 4*height, sits on 0; the board
			// view rotations come last so every item turns with the board.
			return Matrix.CreateScale(thickness, height, 1.0f) * Matrix.CreateRotationY(rotationOffset)
				* Matrix.CreateTranslation(xBorder, 4.0f * height, yBorder)
				* Matrix.CreateRotationY(yRotation) * Matrix.CreateRotationX(xRotation);
		}

		#endregion Update and Draw

		#region Draw
		/// <summary>
		/// Draw the game.
		/// </summary>
		public override void Draw(GameTime gameTime) {
			ScreenManager.GraphicsDevice.Clear(ClearOptions.Target, Color.DarkSlateGray, 0, 0);
			DrawBoard();
			// Cells are drawn only once a turn exists, because DrawWallState reads the selected
			// wall from it.
			if (turn != null) {
				for (int x = 0; x < gameState.BoardState.Width; x++) {
					for (int y = 0; y < gameState.BoardState.Height; y++) {
						if (gameState.BoardState.Cells[x][y].Doubler == 2) {
							DrawFloor(x, y, Color.White, this.doublerTexture);
						}
						// Bonus cells are found by Value above 1; owned cells (Owner above -1) get
						// wallpaper in the owner's colour on each side that is not an inner wall,
						// plus a tinted wooden floor.
						if (gameState.BoardState.Cells[x][y].Value > 1) {
							DrawFloor(x, y, Color.White, this.bonusTexture);
						}
						if (gameState.Owner(x, y) > -1) {
							int owner = gameState.Owner(x, y);
							for (int i = 0; i < 4; i++) {
								if (!gameState.BoardState.IsInnerWall(x, y, i)) {
									DrawWallpaper(x, y, i, 0.51f, wallpaperTexture, gameState.Players[owner].Color);
								}
							}
							DrawFloor(x, y, gameState.Players[owner].Color, woodenFloorTexture);
						}
						// Every side of every cell is visited, so an edge shared by two cells is
						// handled from both of them.
						for (int r = 0; r < 4; r++) {
							DrawWallState(gameTime, x, y, r);
						}
					}
				}
			}
			for (int i = 0; i < this.playerCount; i++) {
				// Uses the same cell-to-world formula as the walls: Width 8 and Position.X -1 give
				// -28 - 8 = -36.
				float xBorder = -(gameState.BoardState.Width - 1) * 4 + avatars[i].Position.X * 8;
				float yBorder = -(gameState.BoardState.Height - 1) * 4 + avatars[i].Position.Y * 8;
				avatars[i].Renderer.View = camera.ViewMatrix;
				avatars[i].Renderer.Projection = camera.ProjectionMatrix;
				// The avatar is lifted slightly, scaled 5 times, faced by its seat rotation,
				// placed, and then turned with the board.
				avatars[i].Renderer.World = Matrix.CreateTranslation(0, 0.1f, 0) * Matrix.CreateScale(5.0f)
					* Matrix.CreateRotationY(avatars[i].Rotation) * Matrix.CreateTranslation(xBorder, 0, yBorder)
					* Matrix.CreateRotationY(yRotation) * Matrix.CreateRotationX(xRotation);



				// A flat cube in the seat colour under each avatar marks the seat.
				Matrix avatarBase = Matrix.CreateTranslation(xBorder, 0, yBorder)
					* Matrix.CreateScale(new Vector3(1.0f, 0.1f, 1.0f))
					* Matrix.CreateRotationY(yRotation) * Matrix.CreateRotationX(xRotation);
				DrawCube(floorTexture, avatarBase, gameState.Players[i].Color, wallVertexDeclaration, wallVertexBuffer);

				avatars[i].Renderer.Draw(avatars[i].Animation.BoneTransforms, avatars[i].Animation.Expression);
				// The HUD is hidden once the game has ended.
				if (!gameState.EndGame) {
					DrawHud(gameTime);
				}
			}
			base.Draw(gameTime);
		}

		/// <summary>
		/// Draws the HUD on the screen.
		/// </summary>
		void DrawHud(GameTime gameTime) {
			// The title-safe width is split into playerCount+1 intervals, and seat i sits at
			// interval i+1: a width of 1200 with four seats gives 240, so scores appear at offsets
			// 240, 480, 720 and 960.
			SpriteBatch spriteBatch = this.ScreenManager.SpriteBatch;
			Viewport viewport = this.ScreenManager.GraphicsDevice.Viewport;
			spriteBatch.Begin();
			int playerCount = gameState.Players.GetLength(0);
			int areaWidth = viewport.TitleSafeArea.Width;
			int areaInterval = areaWidth / (playerCount + 1);
			int textPosition = viewport.TitleSafeArea.Bottom - hudFont.LineSpacing;
			double factor = gameTime.TotalGameTime.TotalSeconds;
			// The score of the seat whose turn it is pulses between scale 1.00 and 1.05, following
			// a sine at 6 rad/s with a period of about 1.05 s.
			float powerUpScale = ((float)System.Math.Sin(factor * 6) + 1) / 2;
			float powerScalefactor = 1f + (powerUpScale * 0.05f);
			for (int i = 0; i < playerCount; i++) {
				string score = gameState.Players[i].Score.ToString(CultureInfo.CurrentCulture);
				int iconPositionX = viewport.TitleSafeArea.X + areaInterval * (i + 1);
				// Signed-in humans show their gamer picture, other humans show the
				// controller-index texture rotated 90° per index about (50, 50), and bots show no
				// icon.
				if (!gameState.Players[i].Bot) {
					if (gameState.Players[i].SignedIn) {
						spriteBatch.Draw(this.ScreenManager.PlayerTexture[i], new Rectangle(iconPositionX - 75, textPosition + 20, 50, 50), null, Color.White, Color.Black, 0, Vector2.Zero, SpriteEffects.None, 0);
					} else {
						float rot = (int)((HumanPlayer)gameState.Players[i]).PlayerIndex * MathHelper.PiOver2;
						spriteBatch.Draw(this.ScreenManager.PlayerIndexTexture, new Rectangle(iconPositionX - 50, textPosition + 45, 50, 50), null, Color.White, Color.Black, rot, new Vector2(50, 50), SpriteEffects.None, 0);
					}
				}
				if (gameState.PlayersTurn == i) {
					spriteBatch.DrawString(hudFont, score, new Vector2(iconPositionX, textPosition), gameState.Players[i].Color,
						Color.Black, 0, Vector2.Zero, powerScalefactor, SpriteEffects.None, 0);
				} else {
					spriteBatch.DrawString(hudFont, score, new Vector2(iconPositionX, textPosition), gameState.Players[i].Color,
						Color.Black, 0, Vector2.Zero, 1f, SpriteEffects.None, 0);
				}
			}
			spriteBatch.End();
		}

		/// <summary>
		/// A placed wall is drawn in white unless it is inner. The selected wall blinks in the
		/// player's colour, shown when the millisecond part of the game time is above 500
		/// (501–999). An empty slot gets a thin stripe, and if it is selected it alternates between
		/// heights 0.55 and 0.5.
		/// </summary>
		private void DrawWallState(GameTime gameTime, int x, int y, int wall) {
			if (gameState.IsPlaced(x, y, wall)) {
				if (!gameState.BoardState.IsInnerWall(x, y, wall)) {
					DrawWall(x, y, wall, 0.5f, wallTexture, Color.White, 0.05f);
				}
				if (!gameState.EndGame && x == turn.X && y == turn.Y && wall == turn.Wall && gameTime.TotalGameTime.Milliseconds > 500) {
					DrawWall(x, y, wall, 0.55f, wallTexture, gameState.CurrentPlayer.Color, 0.06f);
				}
			} else {
				DrawStripe(x, y, wall);
				if (x == turn.X && y == turn.Y && wall == turn.Wall) {
					if (gameTime.TotalGameTime.Milliseconds > 500) {
						DrawWall(x, y, wall, 0.55f, wallTexture, gameState.CurrentPlayer.Color, 0.06f);
					} else {
						DrawWall(x, y, wall, 0.5f, wallTexture, gameState.CurrentPlayer.Color, 0.06f);
					}
				}
			}
		}

		/// <summary>
		/// Draws board.
		/// </summary>
		private void DrawBoard() {
			// The 8-unit cube is scaled by Width and Height so the slab spans every 8-unit cell: a
			// Width of 6 gives 48 units. Its top ends at y 0.2, below the 0.4 top of the cell
			// floor tiles.
			Matrix baseMatrix = Matrix.CreateTranslation(0, -2f, 0) *
				Matrix.CreateScale(new Vector3(gameState.BoardState.Width, 0.1f, gameState.BoardState.Height)) *
				Matrix.CreateRotationY(yRotation) * Matrix.CreateRotationX(xRotation);
			DrawCube(floorTexture, baseMatrix, Color.Gray, wallVertexDeclaration, wallVertexBuffer);

		}

		/// <summary>
		/// Draws cube.
		/// </summary>
		private void DrawCube(Texture2D texture, Matrix worldMatrix, Color color, VertexDeclaration vertexDeclaration, VertexBuffer vertexBuffer) {
			// The vertex buffer has to hold the 36-vertex cube layout, since exactly 12 triangles
			// are drawn from vertex 0.
			InitGraphicDevice(vertexDeclaration, vertexBuffer);
			InitBasicEffect(texture, ref worldMatrix, ref color);
			DrawPrimitives(0, 12);
		}

		private void DrawFloor(int x, int y, Color color, Texture2D texture) {
			float xBorder = -(gameState.BoardState.Width - 1) * 4 + x * 8;
			float yBorder = -(gameState.BoardState.Height - 1) * 4 + y * 8;
			Matrix baseMatrix = Matrix.CreateTranslation(xBorder, 0, yBorder)
				* Matrix.CreateScale(new Vector3(1.0f, 0.1f, 1.0f))
				* Matrix.CreateRotationY(yRotation) * Matrix.CreateRotationX(xRotation);
			DrawCube(texture, baseMatrix, color, wallVertexDeclaration, wallVertexBuffer);
		}

		private void DrawModel(Model model, int x, int y, float scale) {
			float xBorder = -(gameState.BoardState.Width - 1) * 4 + x * 8;
			float yBorder = -(gameState.BoardState.Height - 1) * 4 + y * 8;
			Matrix[] transforms = new Matrix[model.Bones.Count];
			Matrix baseMatrix = Matrix.CreateTranslation(xBorder, 4f, yBorder) * Matrix.CreateScale(scale)
				* Matrix.CreateRotationY(yRotation) * Matrix.CreateRotationX(xRotation);
			model.CopyAbsoluteBoneTransformsTo(transforms);
			foreach (ModelMesh mesh in model.Meshes) {
				foreach (BasicEffect effect in mesh.Effects) {
					SetLighting(effect);
					effect.AmbientLightColor = Color.Blue.ToVector3();
					effect.World = transforms[mesh.ParentBone.Index] * baseMatrix;
					effect.View = camera.ViewMatrix;
					effect.Projection = camera.ProjectionMatrix;
				}
				mesh.Draw();
			}
		}

		/// <summary>
		/// Draws the primitives set in the vertex buffer.
		/// </summary>
		private void DrawPrimitives(int startVertex, int primitiveCount) {
			// Every pass of the current technique is applied before it draws.
			foreach (EffectPass pass in basicEffect.CurrentTechnique.Passes) {
				pass.Apply();
				this.ScreenManager.GraphicsDevice.DrawPrimitives(PrimitiveType.TriangleList, startVertex, primitiveCount);
			}
		}


		private void DrawStripe(int x, int y, int r) {
			// A thin, low bar at the cell edge marks a wall slot that is still empty.
			Matrix baseMatrix = CalculateWallPosition(x, y, r, 0.075f, 0.5f, 0.05f);
			DrawCube(floorTexture, baseMatrix, Color.White, wallVertexDeclaration, wallVertexBuffer);
		}

		private void DrawWall(float x, float y, int r, float height, Texture2D texture, Color color, float thickness) {
			Matrix baseMatrix = CalculateWallPosition(x, y, r, height, 0.5f, thickness);
			DrawCube(texture, baseMatrix, color, wallVertexDeclaration, wallVertexBuffer);
		}

		private void DrawWallpaper(int x, int y, int r, float height, Texture2D texture, Color color) {
			// Placed at 0.47 from the cell centre, just inside a wall at 0.5, so the owner colour
			// shows on the room's inner face.
			Matrix baseMatrix = CalculateWallPosition(x, y, r, height, 0.47f, 0.05f);
			DrawCube(texture, baseMatrix, color, wallVertexDeclaration, wallVertexBuffer);
		}

		/// <summary>
		/// Inits the basic effect.
		/// </summary>
		private void InitBasicEffect(Texture2D texture, ref Matrix worldMatrix, ref Color color) {
			basicEffect.World = worldMatrix;
			basicEffect.View = camera.ViewMatrix;
			basicEffect.Projection = camera.ProjectionMatrix;
			// The diffuse colour multiplies the texture, so one texture serves all seat colours.
			basicEffect.DiffuseColor = color.ToVector3();
			basicEffect.Texture = texture;
			basicEffect.TextureEnabled = true;
			SetLighting(basicEffect);
		}

		/// <summary>
		/// Sets a half-grey ambient light and a single white directional light, and switches the
		/// other two lights off.
		/// </summary>
		private static void SetLighting(BasicEffect effect) {
			effect.LightingEnabled = true;
			effect.AmbientLightColor = new Vector3(0.5f, 0.5f, 0.5f);
			effect.PreferPerPixelLighting = true;
			effect.DirectionalLight0.Direction = new Vector3(1f, -0.5f, -1f);
			effect.DirectionalLight0.DiffuseColor = Color.White.ToVector3();
			effect.DirectionalLight0.Enabled = true;
			effect.DirectionalLight1.Enabled = false;
			effect.DirectionalLight2.Enabled = false;
		}

		/// <summary>
		/// Inits the graphic device for the game.
		/// </summary>
		private void InitGraphicDevice(VertexDeclaration vertexDeclaration, VertexBuffer vertexBuffer) {
			// SpriteBatch changes the device's depth and blend states while drawing the HUD, so
			// they are restored before every cube draw.
			ScreenManager.GraphicsDevice.DepthStencilState = DepthStencilState.Default;
			ScreenManager.GraphicsDevice.BlendState = BlendState.AlphaBlend;
			ScreenManager.GraphicsDevice.SetVertexBuffer(vertexBuffer);
		}
		#endregion Draw
	}
}
