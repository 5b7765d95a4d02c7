/*
 * Hosts the game in a maximized Windows Mobile form and turns its timer, paint and input events
 * into calls on the static GameBase. StartGame runs the form only if a named mutex did not already
 * exist. The constructor applies the preferred screen orientation; OnLoad creates the optional
 * G-sensor, hooks a 1 ms timer to Update and calls GameBase.Init. Each tick runs fixed-size logic
 * steps and invalidates the form so OnPaint draws, while mouse coordinates are scaled before
 * dispatch. Exit tears everything down once and restores the orientation saved at construction.
 */
#region Using Directives

using System;
using System.Windows.Forms;
using System.Drawing;
using Microsoft.WindowsCE.Forms;
using ScreenOrientation = Microsoft.WindowsCE.Forms.ScreenOrientation;

using Microsoft.WindowsMobile.DirectX;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Reflection;
using Sensors;

#endregion

namespace TDBase
{
    public class GameForm : Form
    {
        /// <summary>
        /// Windows CE core-library mutex calls that StartGame uses to allow one running instance.
        /// </summary>
        [DllImport("coredll.dll", SetLastError = true)]
        static extern IntPtr CreateMutex(IntPtr Attr, bool Own, string Name);

        [DllImport("coredll.dll", SetLastError = true)]
        public static extern bool ReleaseMutex(IntPtr hMutex);

        private IContainer components;

        /// <summary>
        /// Static so the static Exit can reach the game; set by the constructor.
        /// </summary>
        public static GameBase GameBase;
        public bool Paused;

        /// <summary>
        /// At most this many logic steps of TimePerFrame milliseconds run per timer tick.
        /// </summary>
        public int MaxUpdateIteration = 3;
        public int TimePerFrame = 20;

        /// <summary>
        /// Last mouse-move displacement, in scaled coordinates.
        /// </summary>
        public static int MouseDeltaX;
        public static int MouseDeltaY;
        public bool DisableGSensorWhenDeactivate = false;
        public Vector3 GVector = new Vector3(0,0,0);
        /// <summary>
        /// Stays null unless the form was created with the G-sensor enabled; Update and Exit both
        /// check it.
        /// </summary>
        private static IGSensor gSensor_;
        /// <summary>
        /// Milliseconds accumulated since the last G-sensor read.
        /// </summary>
        private int gTimer_ = 0;

        private Timer timer_ = new Timer();

        private int previousMouseX_;
        private int previousMouseY_;
        private int lastClickTime_ = 0;

        private int previousTime_;
        private int previousDrawTime_;
        /// <summary>
        /// Elapsed time not yet consumed by logic steps.
        /// </summary>
        private int logicTime_;

        /// <summary>
        /// Static guard, so Exit tears down only once however many times it is called.
        /// </summary>
        private static bool hasTerminated_;

        private bool forceOrientation_ = false;
        private bool enableGSensor_;

        /// <summary>
        /// The orientation in effect before the game started, which Exit restores.
        /// </summary>
        private static ScreenOrientation previousScreenOrientation_;
        private static ScreenOrientation preferredScreenOrientation_;

        public GameForm(GameBase gameBase, ScreenOrientation preferredOrientation, bool enableGSensor)
        {
            // The current orientation is saved before the preferred one is applied, so Exit can
            // put it back.
            preferredScreenOrientation_ = preferredOrientation;
            previousScreenOrientation_ = SystemSettings.ScreenOrientation;
            SystemSettings.ScreenOrientation = preferredScreenOrientation_;
            InitializeComponent();
            enableGSensor_ = enableGSensor;
            GameBase = gameBase;
        }

        #region Control

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 320);
            this.Location = new System.Drawing.Point(0, 0);
            this.Name = "GameForm";
            this.Text = "GameForm";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.ResumeLayout(false);
        }
        #endregion

        #endregion
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (enableGSensor_)
            {
                gSensor_ = GSensorFactory.CreateGSensor();
            }
            
            // A 1 ms interval makes the timer fire as often as the platform allows; Update decides
            // how many logic steps actually run.
            timer_.Interval = 1;
            timer_.Tick += new EventHandler(Update);
            // Init runs before the timer is enabled, so screen sizes are set before the first
            // Update.
            GameBase.Init(this);
            timer_.Enabled = true;
        }

        public static void Exit()
        {
            // Exit is reached from OnClosing as well as from direct calls; this flag turns every
            // later call into a no-op.
            if (!hasTerminated_)
            {
                hasTerminated_ = true;
                GameBase.Terminate();
                SystemSettings.ScreenOrientation = previousScreenOrientation_;
                if (gSensor_ != null)
                {
                    gSensor_.Dispose();
                }
                Application.Exit();
            }
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            Exit();
        }

        private bool IsLandscape(ScreenOrientation orientation)
        {
            // Only 90 and 270 degrees count as landscape; every other value counts as portrait.
            return orientation ==  ScreenOrientation.Angle270 || orientation ==  ScreenOrientation.Angle90;
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            // A mismatch within the same aspect, such as 90 versus 270, is left alone; only a
            // portrait/landscape difference schedules a forced switch on the next tick.
            if (preferredScreenOrientation_ != SystemSettings.ScreenOrientation)
            {
                //we're falling in native mode at startup
                if (IsLandscape(preferredScreenOrientation_) != IsLandscape(SystemSettings.ScreenOrientation))
                {
                    forceOrientation_ = true;
                }
            }
        }

        private void UpdateGSensor(object sender, EventArgs e)
        {
            // Components are converted to float and stored in GVector, which callers read instead
            // of the sensor.
            Sensors.GVector accel = gSensor_.GetGVector();
            GVector = new Vector3((float)accel.X,(float) accel.Y,(float)accel.Z);
        }

        private void Update(object sender, EventArgs e)
        {
            // Ticks while unfocused or paused do nothing and leave previousTime_ unchanged;
            // OnActivated resets it, so the gap is not counted as one large delta.
            if (!Focused || Paused) return;
            int curTime = Environment.TickCount;
            int deltaTime = curTime - previousTime_;
            previousTime_ = curTime;

           if (forceOrientation_)
            {
                try
                {
                    // The form is cleared to black before the orientation switch, and no logic
                    // steps run on this tick.
                    Graphics graph = CreateGraphics();
                    graph.Clear(Color.Black);
                    graph.Dispose();
                    ScreenOrientation prev = SystemSettings.ScreenOrientation;
                    SystemSettings.ScreenOrientation = preferredScreenOrientation_;
                    forceOrientation_ = false;
                    GameBase.OnScreenOrientationChanged(preferredScreenOrientation_, prev);
                }
                catch (Exception)
                {
                    // A failure just drops the request, so the switch is not retried on every
                    // tick.
                    forceOrientation_ = false;
                }

            }
            else
            {
                if (gSensor_ != null)
                {
                    gTimer_ += deltaTime;
                    // The sensor is read once more than 100 ms of active time has accumulated, not
                    // on every tick.
                    if (gTimer_>100)
                    {
                        UpdateGSensor(null, null);
                        gTimer_ = 0;
                    }
                }
               
                logicTime_ += deltaTime;
                bool shouldInvalidate = false;
                // Fixed-step loop: with TimePerFrame 20 and MaxUpdateIteration 3, a 70 ms delta
                // runs three 20 ms updates and leaves 10, while a 200 ms delta also runs three and
                // carries 140 to later ticks.
                for (int i = 0; i < MaxUpdateIteration; i++ )
                {
                    if (logicTime_ < TimePerFrame) break;
                    logicTime_ -= TimePerFrame; 
                    GameBase.Update(TimeSpan.FromMilliseconds(TimePerFrame));
                    shouldInvalidate = true;
                }
                // Caps the carried backlog at one second, so after a long stall at most 1000 ms is
                // caught up over later ticks.
                if (logicTime_ > 1000)
                {
                    logicTime_ = 1000;
                }
                // The form repaints only when at least one logic step ran.
                if (shouldInvalidate)
                {
                    Invalidate();
                }
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // No drawing once Exit has terminated the game.
            if (hasTerminated_) return;

            int curTime = Environment.TickCount;
            // Draw receives the real time since the previous paint, unlike the fixed steps given
            // to Update.
            int deltaTime = curTime - previousDrawTime_;
            previousDrawTime_ = curTime;

            GameBase.Draw(TimeSpan.FromMilliseconds(deltaTime));
            
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // Skipping the background erase leaves all painting to GameBase.Draw, so no blank fill
            // appears before each frame.
            return;
        }

        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);
            // Both clocks restart at activation, so the first tick and paint afterwards see a
            // small delta.
            previousTime_ = Environment.TickCount;
            previousDrawTime_ = previousTime_;
        }

        protected override void OnDeactivate(EventArgs e)
        {
            base.OnDeactivate(e);

        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // Converts form pixels to game coordinates: with WidthScale 2, a touch at X 300
            // becomes 150. The deltas are computed from the scaled values.
            e = new MouseEventArgs(e.Button, 0, (int)Math.Round(e.X/GameBase.WidthScale), (int)Math.Round(e.Y/GameBase.HeightScale),0);
            MouseDeltaX = e.X - previousMouseX_;
            MouseDeltaY = e.Y - previousMouseY_; 
            previousMouseX_ = e.X;
            previousMouseY_ = e.Y;
            GameBase.OnMouseMove(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            e = new MouseEventArgs(e.Button, 0, (int)Math.Round(e.X / GameBase.WidthScale), (int)Math.Round(e.Y / GameBase.HeightScale), 0);
            GameBase.OnMouseUp(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            e = new MouseEventArgs(e.Button, 0, (int)Math.Round(e.X/GameBase.WidthScale), (int)Math.Round(e.Y/GameBase.HeightScale), 0);

            // A press counts as a double click when it comes within 500 ms of the previous press
            // and within 2% of the form's width and height of the last pointer position, which
            // OnMouseMove also updates.
            int ticks = System.Environment.TickCount - lastClickTime_;
            lastClickTime_ = System.Environment.TickCount;
            bool doubleClick = false;
            if (ticks <500 && ((float)Math.Abs(e.X - previousMouseX_)/(float)Width) <.02f && ((float)Math.Abs(e.Y - previousMouseY_)/(float)Height) < .02f)
            {
                doubleClick = true;
                lastClickTime_ -= 500; //a third click starts a new pair
            }
            previousMouseX_ = e.X;
            previousMouseY_ = e.Y;

            // A double click still delivers the ordinary mouse-down first, then the double-click
            // event.
            if (doubleClick)
            {
                GameBase.OnMouseDown(e);
                GameBase.OnMouseDoubleClick(e);
            }
            else
            {
                GameBase.OnMouseDown(e);
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            GameBase.OnKeyDown(e);
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            GameBase.OnKeyUp(e);
        }

       
        public static void StartGame(GameBase game, ScreenOrientation screenOrientation, bool enableGSensor)
        {
            IntPtr Handle = IntPtr.Zero;
            try
            { 
                // The mutex is named after the assembly, so a second launch of the same program
                // finds it already existing.
                string mutexName = Assembly.GetExecutingAssembly().GetName().Name;
                Handle = CreateMutex(IntPtr.Zero, true, mutexName);
                int ERROR_ALREADY_EXISTS = 183;

                // An existing mutex means another instance is running, and no form is shown; any
                // exception is reported in a message box.
                if (Marshal.GetLastWin32Error() != ERROR_ALREADY_EXISTS)
                {

                    GameForm form = new GameForm(game, screenOrientation, enableGSensor);
                    Application.Run(form);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            finally
            {
                ReleaseMutex(Handle);
            }
        }
    }
}
