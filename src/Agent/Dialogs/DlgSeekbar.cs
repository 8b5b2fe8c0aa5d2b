/*
 * Provides one shared playback window for an audio file. It drives an NAudio DirectSoundOut player
 * from an AudioFileReader and shows the position on a track bar and two hh:mm:ss labels. SetMedia
 * opens or seeks the file and calls Play, which replaces the 500 ms timer. Each tick moves to the
 * UI thread to advance the bar, and at the last whole second it rewinds onto a fresh reader. The
 * fromTimer flag tells code-driven bar moves apart from user seeks, and the image's Name ("PLAY"
 * or "PAUSE") is the state a click toggles. Closing the form releases the player, the reader and
 * the timer and clears the shared instance.
 */
using System;
using System.Windows.Forms;
using System.Timers;
using NAudio.Wave;

namespace Agent.Dialogs
{
    public partial class DlgSeekbar : MetroFramework.Forms.MetroForm
    {
        /// <summary>
        /// Created on first GetInstance; FormClosed sets it back to null so the next call builds a
        /// fresh window.
        /// </summary>
        static DlgSeekbar instance;
        DirectSoundOut player;

        AudioFileReader audioReader;
        System.Timers.Timer timer;
        /// <summary>
        /// Set to true just before code changes trackBar.Value, so trackBar_ValueChanged skips
        /// seeking. The handler sets it back to false after each change.
        /// </summary>
        bool fromTimer = true;
        /// <summary>
        /// Set when the timer rewinds at the end. A later seek from the bar clears it and resumes
        /// playback.
        /// </summary>
        bool isEnd;

        public STATE state;
        public string filename;

        #region GetInstance()
        public static DlgSeekbar GetInstance()
        {
            if (instance == null)
            {
                instance = new DlgSeekbar();
            }
            return instance;
        }
        #endregion 

        private DlgSeekbar()
        {
            InitializeComponent();
            player = new DirectSoundOut();
            trackBar.Value = 0;
            timer = null;
            state = STATE.NONE;
        }

        private void DlgSeekbar_Load(object sender, EventArgs e)
        {
            imgPlayPause.Image = Properties.Resources.btn_pause;
            imgPlayPause.Name = "PAUSE";
            this.imgPlayPause.Click += OnClick;
            this.labelCurrent.Text = "00:00:00";
            this.labelCurrent.Font = MainFrm.GetInstance().c2;
            this.labelCurrent.ForeColor = MainFrm.GetInstance().f3;
            this.labelLength.Text = "00:00:00";
            this.labelLength.Font = MainFrm.GetInstance().c2;
            this.labelLength.ForeColor = MainFrm.GetInstance().f3;
        }

        /// <summary>
        /// startTime is in milliseconds. The same file only seeks; a new file gets a new reader
        /// bound to the player, and the old reader is closed. A missing file is ignored without
        /// playing.
        /// </summary>
        public void SetMedia(string filename, int startTime) 
        {
            if(System.IO.File.Exists(filename))
            {
                if(this.filename == filename)
                {
                    // TimeSpan(days, h, m, s, ms) takes startTime as milliseconds: 90500 gives
                    // 1:30.5.
                    audioReader.CurrentTime = new TimeSpan(0, 0, 0, 0, startTime);
                }
                else
                {
                    this.filename = filename;
                    // The old reader is disposed only after the player has been initialized on the
                    // new one.
                    AudioFileReader oldReader = audioReader;
                    audioReader = new AudioFileReader(filename);
                    audioReader.CurrentTime = new TimeSpan(0, 0, 0, 0, startTime);
                    player.Init(audioReader);
                    oldReader?.Dispose();
                }
                Play();
            }
        }

        public async void Play()
        {
            if (timer != null)
            {
                timer.Stop();
                timer.Close();
                timer = null;
            }

            // Each Play builds a new timer with OnTimer attached; setting Enabled starts it.
            // System.Timers.Timer raises Elapsed on a thread-pool thread every 500 ms.
            timer = new System.Timers.Timer(500);
            timer.Stop();
            timer.Enabled = true;
            timer.Elapsed += OnTimer;

            // UI 설정
            if(IsHandleCreated)
            {
                this.BeginInvoke(
                    new MethodInvoker(
                        delegate ()
                        {
                            imgPlayPause.Image = Properties.Resources.btn_pause;
                            imgPlayPause.Name = "PAUSE";

                            TimeSpan time = audioReader.CurrentTime;

                            fromTimer = true;
                            // Example: 30 s into a 120 s file with a bar Maximum of 100 gives a
                            // value of 25.
                            trackBar.Value = (int)(time.TotalSeconds * trackBar.Maximum / audioReader.TotalTime.TotalSeconds);
                            labelCurrent.Text = time.ToString(@"hh\:mm\:ss");
                            labelLength.Text = audioReader.TotalTime.ToString(@"hh\:mm\:ss");
                            this.Refresh();
                        }
                    )
                );
            }

            player.Play();
            state = STATE.PLAY;
        }

        private void OnTimer(Object sender, ElapsedEventArgs e)
        {
            // Elapsed runs off the UI thread, so every control and reader access is queued to the
            // UI thread.
            if(IsHandleCreated)
            {
                this.BeginInvoke(
                    new MethodInvoker(
                        delegate ()
                        {
                            TimeSpan time = audioReader.CurrentTime;


                            fromTimer = true;
                            int sec = (int)time.TotalSeconds;

                            // Reaching the last whole second is treated as the end. Playback
                            // pauses, then the old player and reader are released and new ones
                            // are rewound to zero, ready to play from the start; a seek on the
                            // bar then resumes.
                            if (sec == (int)audioReader.TotalTime.TotalSeconds)
                            {
                                trackBar.Value = 0;
                                Pause();
                                isEnd = true;
                                player.Dispose();
                                audioReader.Dispose();
                                player = new DirectSoundOut();
                                audioReader = new AudioFileReader(filename);
                                // Setting time to zero as well makes the labels below show
                                // 00:00:00.
                                audioReader.CurrentTime = time = new TimeSpan(0, 0, 0, 0, 0);
                                player.Init(audioReader);
                            }
                            else
                            {
                                trackBar.Value = (int)(time.TotalSeconds * trackBar.Maximum / audioReader.TotalTime.TotalSeconds);
                            }
                            labelCurrent.Text = time.ToString(@"hh\:mm\:ss");
                            labelLength.Text = audioReader.TotalTime.ToString(@"hh\:mm\:ss");
                            this.Refresh();
                        }
                    )
                );
            }
        }

        // Play, Pause 버튼을 위함
        public virtual void OnClick(Object sender, EventArgs e)
        {
            // Play, Pause and Resume set the Name string, and this check reads it as the toggle
            // state.
            if (imgPlayPause.Name == "PLAY")
            {
                Resume();
            }
            else if(imgPlayPause.Name == "PAUSE")
            {
                Pause();
            }
        }

        public async void Pause()
        {
            player.Pause();
            state = STATE.PAUSE;
            imgPlayPause.Image = Properties.Resources.btn_play;
            imgPlayPause.Name = "PLAY";
            // The timer is created in Play, so Pause and Resume expect Play to have run first.
            // Stopping the timer freezes the bar where it is.
            timer.Stop();
        }

        public async void Resume()
        {
            player.Play();
            state = STATE.PLAY;
            imgPlayPause.Image = Properties.Resources.btn_pause;
            imgPlayPause.Name = "PAUSE";
            timer.Start();
        }

        private void trackBar_ValueChanged(object sender, EventArgs e)
        {
            if (!fromTimer)
            {
                // Example: for a 120000 ms file at bar value 25 of 100, this gives 30000 ms.
                double totalTime = audioReader.TotalTime.TotalMilliseconds * trackBar.Value / trackBar.Maximum;

                audioReader.CurrentTime = new TimeSpan(0, 0, 0, 0, (int)totalTime);
                labelCurrent.Text = audioReader.CurrentTime.ToString(@"hh\:mm\:ss");

                if (isEnd)
                {
                    isEnd = false;
                    Resume();
                }
            }
            // After this reset, the next change counts as a user seek unless code sets fromTimer
            // again first.
            fromTimer = false;
        }

        public enum STATE
        {
            NONE,
            PLAY,
            PAUSE,
        }

        private void DlgSeekbar_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (timer != null)
            {
                timer.Stop();
                timer.Close();
                timer = null;
            }
            // The timer is stopped before the player and reader are disposed, so a later tick
            // cannot read a disposed reader.
            player.Pause();
            player.Dispose();
            audioReader?.Dispose();
            state = STATE.NONE;
            // The instance is disposed and cleared so that the next GetInstance constructs a new
            // form.
            instance.Dispose();
            instance = null;
            Close();
        }
    }
}
