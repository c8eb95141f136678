/*
 * Runs a modal function-check dialog that exercises the robot's parts over the Arduino link held
 * by MelvivexMain and shows battery and firmware information. The constructor binds a normal and a
 * "Select" image to each part picture and three background images to each button. Load builds
 * fixed command lists, registers the dialog on the main form, hides the main form and starts a
 * polling timer. Each Exec method highlights its picture, sends its list one entry at a time
 * through ArduinoSend, stops at the first failed send and restores the picture. Button handlers
 * first pass CheckComm, then run one or all checks, switch motors off after the movement checks
 * and refresh the battery label. OK and BACK close the dialog with OK or Cancel; OK first runs the
 * start-up commands unless the owner is the assist form.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Management;
using System.Windows.Forms;

namespace Melvivex
{
    public class frmRobotStart : Form
    {
        /// <summary>
        /// Callback type for pushing battery text to the label. As ExecCheckButtery passes it, the
        /// string is the rate digits or "---", and OnUpdateBattery appends " %".
        /// </summary>
        public delegate void UpdateBattaryDelegate(string rate);

        #region "member"
        /// <summary>
        /// Start-up list sent by ExecInit when OK is pressed. Like every command list here it is
        /// null until Load builds it, so the Exec methods only work after Load.
        /// </summary>
        DirectCmdObject initCmd;
        /// <summary>
        /// Single-entry list sent by ExecMotorOff after the movement checks and after the start-up
        /// sequence.
        /// </summary>
        DirectCmdObject endCmd;

        /// <summary>
        /// Per-part command lists, each run by the matching Exec method. Only cmdLed contains "W"
        /// wait entries, which ExecLED handles locally instead of sending.
        /// </summary>
        DirectCmdObject cmdLed;
        DirectCmdObject cmdSound;
        DirectCmdObject cmdVoice;
        DirectCmdObject cmdRip;
        DirectCmdObject cmdMic;
        DirectCmdObject cmdFace;
        DirectCmdObject cmdArm;
        DirectCmdObject cmdFoot;

        /// <summary>
        /// Backing field for UpdateBattery. It stays null until Load assigns OnUpdateBattery, and
        /// ExecCheckButtery skips the label update while it is null.
        /// </summary>
        UpdateBattaryDelegate _update_battery;

        #endregion

        #region "property"
        /// <summary>
        /// Caller-set name of the owning form. btOK_Click compares it with "frmAssistConfirm" to
        /// decide whether to run the start-up commands, so the default empty value takes the full
        /// path.
        /// </summary>
        private String _owner_name = String.Empty;
        #endregion


        #region "public method"
        /// <summary>
        /// Builds the controls, registers the form with MelvivexResource and binds image keys.
        /// Every picture gets a default key plus a "Select" sub-key that the Exec methods swap in
        /// while a check runs.
        /// </summary>
        public frmRobotStart()
        {
            InitializeComponent();

            MelvivexResource.AddForm(this);
            // A null control targets the form's own background. That image is fetched at the end
            // of the constructor and later sizes the client area in Load.
            MelvivexResource.SetControlImageKey(this, null, "initconfirm_back");

            //--
            MelvivexResource.SetControlImageKey(this, picLED, "led_nor");
            MelvivexResource.SetControlImageSubKey(this, picLED, "Select", "led_sel");
            // Shows the normal image at start; the "Select" image appears only while ExecLED is
            // sending, and the other pictures below work the same way.
            picLED.Image = Resource.Manager.Instance.GetImage(this, picLED);

            MelvivexResource.SetControlImageKey(this, picSOUND, "sound_nor");
            MelvivexResource.SetControlImageSubKey(this, picSOUND, "Select", "sound_sel");
            picSOUND.Image = Resource.Manager.Instance.GetImage(this, picSOUND);

            MelvivexResource.SetControlImageKey(this, picVOICE, "voice_nor");
            MelvivexResource.SetControlImageSubKey(this, picVOICE, "Select", "voice_sel");
            picVOICE.Image = Resource.Manager.Instance.GetImage(this, picVOICE);

            MelvivexResource.SetControlImageKey(this, picMIC, "mic_nor");
            MelvivexResource.SetControlImageSubKey(this, picMIC, "Select", "mic_sel");
            picMIC.Image = Resource.Manager.Instance.GetImage(this, picMIC);

            MelvivexResource.SetControlImageKey(this, picRIP, "ultra_nor");
            MelvivexResource.SetControlImageSubKey(this, picRIP, "Select", "ultra_sel");
            picRIP.Image = Resource.Manager.Instance.GetImage(this, picRIP);

            MelvivexResource.SetControlImageKey(this, picFACE, "face_nor");
            MelvivexResource.SetControlImageSubKey(this, picFACE, "Select", "face_sel");
            picFACE.Image = Resource.Manager.Instance.GetImage(this, picFACE);

            MelvivexResource.SetControlImageKey(this, picARM, "arm_nor");
            MelvivexResource.SetControlImageSubKey(this, picARM, "Select", "arm_sel");
            picARM.Image = Resource.Manager.Instance.GetImage(this, picARM);

            MelvivexResource.SetControlImageKey(this, picFOOT, "foot_nor");
            MelvivexResource.SetControlImageSubKey(this, picFOOT, "Select", "foot_sel");
            picFOOT.Image = Resource.Manager.Instance.GetImage(this, picFOOT);

            //--

            MelvivexResource.SetControlImageSubKey(this, Reconnect, "BackgroundImage", "initconfirm_play_nor");
            // Each ExButton gets three images under matching sub-keys: BackgroundImage is shown at
            // first, and NormalBackgroundImage and OverBackgroundImage are set as separate
            // properties. Every play-style button uses the same nor/over pair.
            MelvivexResource.SetControlImageSubKey(this, Reconnect, "NormalBackgroundImage", "initconfirm_play_nor");
            MelvivexResource.SetControlImageSubKey(this, Reconnect, "OverBackgroundImage", "initconfirm_play_over");

            Reconnect.BackgroundImage = Resource.Manager.Instance.GetImage(this, Reconnect, "BackgroundImage");
            Reconnect.NormalBackgroundImage = Resource.Manager.Instance.GetImage(this, Reconnect, "NormalBackgroundImage");
            Reconnect.OverBackgroundImage = Resource.Manager.Instance.GetImage(this, Reconnect, "OverBackgroundImage");

            MelvivexResource.SetControlImageSubKey(this, btBattery, "BackgroundImage", "initconfirm_play_nor");
            MelvivexResource.SetControlImageSubKey(this, btBattery, "NormalBackgroundImage", "initconfirm_play_nor");
            MelvivexResource.SetControlImageSubKey(this, btBattery, "OverBackgroundImage", "initconfirm_play_over");

            btBattery.BackgroundImage = Resource.Manager.Instance.GetImage(this, btBattery, "BackgroundImage");
            btBattery.NormalBackgroundImage = Resource.Manager.Instance.GetImage(this, btBattery, "NormalBackgroundImage");
            btBattery.OverBackgroundImage = Resource.Manager.Instance.GetImage(this, btBattery, "OverBackgroundImage");


            MelvivexResource.SetControlImageSubKey(this, btALL, "BackgroundImage", "initconfirm_play_nor");
            MelvivexResource.SetControlImageSubKey(this, btALL, "NormalBackgroundImage", "initconfirm_play_nor");
            MelvivexResource.SetControlImageSubKey(this, btALL, "OverBackgroundImage", "initconfirm_play_over");

            btALL.BackgroundImage = Resource.Manager.Instance.GetImage(this, btALL, "BackgroundImage");
            btALL.NormalBackgroundImage = Resource.Manager.Instance.GetImage(this, btALL, "NormalBackgroundImage");
            btALL.OverBackgroundImage = Resource.Manager.Instance.GetImage(this, btALL, "OverBackgroundImage");

            MelvivexResource.SetControlImageSubKey(this, btLED, "BackgroundImage", "initconfirm_play_nor");
            MelvivexResource.SetControlImageSubKey(this, btLED, "NormalBackgroundImage", "initconfirm_play_nor");
            MelvivexResource.SetControlImageSubKey(this, btLED, "OverBackgroundImage", "initconfirm_play_over");

            btLED.BackgroundImage = Resource.Manager.Instance.GetImage(this, btLED, "BackgroundImage");
            btLED.NormalBackgroundImage = Resource.Manager.Instance.GetImage(this, btLED, "NormalBackgroundImage");
            btLED.OverBackgroundImage = Resource.Manager.Instance.GetImage(this, btLED, "OverBackgroundImage");

            // BACK and OK use their own key pairs; all other buttons share the play keys.
            MelvivexResource.SetControlImageSubKey(this, btBACK, "BackgroundImage", "initconfirm_back_nor");
            MelvivexResource.SetControlImageSubKey(this, btBACK, "NormalBackgroundImage", "initconfirm_back_nor");
            MelvivexResource.SetControlImageSubKey(this, btBACK, "OverBackgroundImage", "initconfirm_back_over");

            btBACK.BackgroundImage = Resource.Manager.Instance.GetImage(this, btBACK, "BackgroundImage");
            btBACK.NormalBackgroundImage = Resource.Manager.Instance.GetImage(this, btBACK, "NormalBackgroundImage");
            btBACK.OverBackgroundImage = Resource.Manager.Instance.GetImage(this, btBACK, "OverBackgroundImage");

            MelvivexResource.SetControlImageSubKey(this, btOK, "BackgroundImage", "initconfirm_ok_nor");
            MelvivexResource.SetControlImageSubKey(this, btOK, "NormalBackgroundImage", "initconfirm_ok_nor");
            MelvivexResource.SetControlImageSubKey(this, btOK, "OverBackgroundImage", "initconfirm_ok_over");

            btOK.BackgroundImage = Resource.Manager.Instance.GetImage(this, btOK, "BackgroundImage");
            btOK.NormalBackgroundImage = Resource.Manager.Instance.GetImage(this, btOK, "NormalBackgroundImage");
            btOK.OverBackgroundImage = Resource.Manager.Instance.GetImage(this, btOK, "OverBackgroundImage");

            MelvivexResource.SetControlImageSubKey(this, btFOOT, "BackgroundImage", "initconfirm_play_nor");
            MelvivexResource.SetControlImageSubKey(this, btFOOT, "NormalBackgroundImage", "initconfirm_play_nor");
            MelvivexResource.SetControlImageSubKey(this, btFOOT, "OverBackgroundImage", "initconfirm_play_over");

            btFOOT.BackgroundImage = Resource.Manager.Instance.GetImage(this, btFOOT, "BackgroundImage");
            btFOOT.NormalBackgroundImage = Resource.Manager.Instance.GetImage(this, btFOOT, "NormalBackgroundImage");
            btFOOT.OverBackgroundImage = Resource.Manager.Instance.GetImage(this, btFOOT, "OverBackgroundImage");

            MelvivexResource.SetControlImageSubKey(this, btSOUND, "BackgroundImage", "initconfirm_play_nor");
            MelvivexResource.SetControlImageSubKey(this, btSOUND, "NormalBackgroundImage", "initconfirm_play_nor");
            MelvivexResource.SetControlImageSubKey(this, btSOUND, "OverBackgroundImage", "initconfirm_play_over");

            btSOUND.BackgroundImage = Resource.Manager.Instance.GetImage(this, btSOUND, "BackgroundImage");
            btSOUND.NormalBackgroundImage = Resource.Manager.Instance.GetImage(this, btSOUND, "NormalBackgroundImage");
            btSOUND.OverBackgroundImage = Resource.Manager.Instance.GetImage(this, btSOUND, "OverBackgroundImage");

            MelvivexResource.SetControlImageSubKey(this, btARM, "BackgroundImage", "initconfirm_play_nor");
            MelvivexResource.SetControlImageSubKey(this, btARM, "NormalBackgroundImage", "initconfirm_play_nor");
            MelvivexResource.SetControlImageSubKey(this, btARM, "OverBackgroundImage", "initconfirm_play_over");

            btARM.BackgroundImage = Resource.Manager.Instance.GetImage(this, btARM, "BackgroundImage");
            btARM.NormalBackgroundImage = Resource.Manager.Instance.GetImage(this, btARM, "NormalBackgroundImage");
            btARM.OverBackgroundImage = Resource.Manager.Instance.GetImage(this, btARM, "OverBackgroundImage");

            MelvivexResource.SetControlImageSubKey(this, btFACE, "BackgroundImage", "initconfirm_play_nor");
            MelvivexResource.SetControlImageSubKey(this, btFACE, "NormalBackgroundImage", "initconfirm_play_nor");
            MelvivexResource.SetControlImageSubKey(this, btFACE, "OverBackgroundImage", "initconfirm_play_over");

            btFACE.BackgroundImage = Resource.Manager.Instance.GetImage(this, btFACE, "BackgroundImage");
            btFACE.NormalBackgroundImage = Resource.Manager.Instance.GetImage(this, btFACE, "NormalBackgroundImage");
            btFACE.OverBackgroundImage = Resource.Manager.Instance.GetImage(this, btFACE, "OverBackgroundImage");

            MelvivexResource.SetControlImageSubKey(this, btMIC, "BackgroundImage", "initconfirm_play_nor");
            MelvivexResource.SetControlImageSubKey(this, btMIC, "NormalBackgroundImage", "initconfirm_play_nor");
            MelvivexResource.SetControlImageSubKey(this, btMIC, "OverBackgroundImage", "initconfirm_play_over");

            btMIC.BackgroundImage = Resource.Manager.Instance.GetImage(this, btMIC, "BackgroundImage");
            btMIC.NormalBackgroundImage = Resource.Manager.Instance.GetImage(this, btMIC, "NormalBackgroundImage");
            btMIC.OverBackgroundImage = Resource.Manager.Instance.GetImage(this, btMIC, "OverBackgroundImage");

            MelvivexResource.SetControlImageSubKey(this, btRIP, "BackgroundImage", "initconfirm_play_nor");
            MelvivexResource.SetControlImageSubKey(this, btRIP, "NormalBackgroundImage", "initconfirm_play_nor");
            MelvivexResource.SetControlImageSubKey(this, btRIP, "OverBackgroundImage", "initconfirm_play_over");

            btRIP.BackgroundImage = Resource.Manager.Instance.GetImage(this, btRIP, "BackgroundImage");
            btRIP.NormalBackgroundImage = Resource.Manager.Instance.GetImage(this, btRIP, "NormalBackgroundImage");
            btRIP.OverBackgroundImage = Resource.Manager.Instance.GetImage(this, btRIP, "OverBackgroundImage");

            // Assigned last, after all keys are set. Load reads its Width and Height, so a null
            // image here would make Load throw.
            this.BackgroundImage = Resource.Manager.Instance.GetImage(this);
        }

        /// <summary>
        /// Runs when the dialog is first shown: sizes the window, builds the command lists,
        /// registers with the main form, refreshes firmware and battery info, starts the timer and
        /// hides the main form.
        /// </summary>
        private void fmRobotStart_Load(object sender, EventArgs e)
        {
            Program.SetTitleWithVersion(this, "FUNCTION CHECK画面");
            // The client area is fitted to the background image rather than the designer size of
            // 786 by 499.
            ClientSize = new System.Drawing.Size(this.BackgroundImage.Width, this.BackgroundImage.Height);

            initCmd = new DirectCmdObject();
            {
                // ExecInit sends these in order. A failed send of entry 3 is ignored and the loop
                // goes on, while a failed send of any other entry ends the sequence.
                initCmd.Command = new string[8];
                initCmd.Command[0] = "#101,1" + "\r";
                initCmd.Command[1] = "#101,2" + "\r";
                initCmd.Command[2] = "#101,3" + "\r";
                initCmd.Command[3] = "#803" + "\r";   // STOP_BG_SERVO
                initCmd.Command[4] = "#130" + "\r";
                initCmd.Command[5] = "#133,9,0500" + "\r";
                initCmd.Command[6] = "#136,000,090,090,090,090,090,180" + "\r";
                initCmd.Command[7] = "#134" + "\r";
            }

            endCmd = new DirectCmdObject();
            {
                endCmd.Command = new string[1];
                endCmd.Command[0] = "#131" + "\r";   // TERM Motor
            }

            cmdLed = new DirectCmdObject();
            {
                // Three groups of two commands, each followed by a 0.2-second pause. A full run
                // therefore waits 3 × 200 ms = 600 ms on the UI thread on top of the send times.
                cmdLed.Command = new string[9];
                cmdLed.Command[0] = "#100,1" + "\r";
                cmdLed.Command[1] = "#101,1" + "\r"; // LED_A
                // A "W,<seconds>" entry has no carriage return and is never sent. ExecLED splits
                // it on the comma and sleeps for the parsed number of seconds.
                cmdLed.Command[2] = "W,0.2";
                cmdLed.Command[3] = "#100,3" + "\r";
                cmdLed.Command[4] = "#101,3" + "\r"; // LED_B
                cmdLed.Command[5] = "W,0.2";
                cmdLed.Command[6] = "#100,2" + "\r";
                cmdLed.Command[7] = "#101,2" + "\r"; // LED_C
                cmdLed.Command[8] = "W,0.2";
            }

            cmdSound = new DirectCmdObject();
            {
                // Each tone is its own entry, so ExecSOUND stops at the first tone whose send
                // fails and the later tones are not played.
                cmdSound.Command = new string[4];
                cmdSound.Command[0] = "#110,00440,0100" + "\r"; // 440Hz
                cmdSound.Command[1] = "#110,00880,0100" + "\r"; // 880Hz
                cmdSound.Command[2] = "#110,00440,0100" + "\r"; // 440Hz
                cmdSound.Command[3] = "#110,00880,0100" + "\r"; // 880Hz
            }

            cmdVoice = new DirectCmdObject();
            {
                cmdVoice.Command = new string[3];
                cmdVoice.Command[0] = "#120,100" + "\r"; // VOL 100 
                cmdVoice.Command[1] = "#121,haro---" + "\r"; // SH - ... 
                cmdVoice.Command[2] = "#121,ku'mukumu" + "\r";  // SH -ｸｯﾑｸﾑ･･･
            }

            cmdRip = new DirectCmdObject();
            {
                // One command; ExecRIP parses its reply for the value shown in lbRIP.
                cmdRip.Command = new string[1];
                cmdRip.Command[0] = "#140" + "\r";  // senseg Ultra
            }

            cmdMic = new DirectCmdObject();
            {
                cmdMic.Command = new string[1];
                cmdMic.Command[0] = "#141" + "\r"; // senseg MIC
            }

            cmdFace = new DirectCmdObject();
            {
                // The face and arm lists start with "#130" and put "#134" after each move or pair
                // of moves; the foot list below does the same after each group.
                cmdFace.Command = new string[7];
                cmdFace.Command[0] = "#130" + "\r";
                cmdFace.Command[1] = "#150,3,000,0500" + "\r";  // 0.5s move to 0degree
                cmdFace.Command[2] = "#134" + "\r"; //wait for moth
                cmdFace.Command[3] = "#150,3,180,0500" + "\r";  // 0.5s move to 180degree
                cmdFace.Command[4] = "#134" + "\r"; //wait for moth
                cmdFace.Command[5] = "#150,3,090,0500" + "\r";  // 0.5s move to 90degree
                cmdFace.Command[6] = "#134" + "\r"; //wait for moth
            }

            cmdArm = new DirectCmdObject();
            {
                cmdArm.Command = new string[8];
                cmdArm.Command[0] = "#130" + "\r";
                cmdArm.Command[1] = "#150,0,180,0500" + "\r";  // 0.5s move to 180degree
                cmdArm.Command[2] = "#134" + "\r"; //wait for moth
                cmdArm.Command[3] = "#150,6,000,0500" + "\r";  // 0.5s move to 0degree
                cmdArm.Command[4] = "#134" + "\r"; //wait for moth
                cmdArm.Command[5] = "#150,0,000,0500" + "\r";  // 0.5s move to 0degree
                cmdArm.Command[6] = "#150,6,180,0500" + "\r";  // 0.5s move to 180degree
                cmdArm.Command[7] = "#134" + "\r"; //wait for moth
            }

            cmdFoot = new DirectCmdObject();
            {
                // Moves go out in groups of three, three and four, each group followed by "#134".
                // In the last group every move targets 90 degrees.
                cmdFoot.Command = new string[14];
                cmdFoot.Command[0] = "#130" + "\r";
                cmdFoot.Command[1] = "#150,1,070,1000" + "\r"; // 1sec 70degree
                cmdFoot.Command[2] = "#150,5,070,1000" + "\r"; // 1sec 70degree
                cmdFoot.Command[3] = "#150,4,115,1000" + "\r"; // 1sec 115degree
                cmdFoot.Command[4] = "#134" + "\r"; //wait for moth
                cmdFoot.Command[5] = "#150,5,110,1000" + "\r"; // 1sec 110degree
                cmdFoot.Command[6] = "#150,1,110,1000" + "\r"; // 1sec 110degree
                cmdFoot.Command[7] = "#150,2,065,1000" + "\r"; // 1sec 65degree
                cmdFoot.Command[8] = "#134" + "\r"; //wait for moth
                cmdFoot.Command[9] = "#150,5,090,0500" + "\r";  // 0.5s move to 90degree
                cmdFoot.Command[10] = "#150,1,090,0500" + "\r";  // 0.5s move to 90degree
                cmdFoot.Command[11] = "#150,2,090,0500" + "\r";  // 0.5s move to 90degree
                cmdFoot.Command[12] = "#150,4,090,0500" + "\r";  // 0.5s move to 90degree
                cmdFoot.Command[13] = "#134" + "\r";
            }

            // Clears the designer placeholder text, so no reading shows until ExecRIP or ExecMIC
            // gets one.
            lbRIP.Text = String.Empty;
            lbMIC.Text = String.Empty;

            // Back-reference the main form holds to this dialog; frmRobotStart_FormClosed resets
            // it to null.
            MelvivexMain.Instance.MainForm.RobotStart = this;
            UpdateDispInfo();
            // UpdateBattery is still null here, so this call only refreshes the firmware label.
            // The battery label is first filled by a timer tick after the delegate is set below.
            ExecCheckButtery();

            // The delegate is assigned before the timer is enabled, so every tick can reach the
            // label.
            UpdateBattery = new UpdateBattaryDelegate(OnUpdateBattery);
            // From here the timer keeps the battery label current while the dialog is shown.
            tmrInterval.Enabled = true;
            Program.InfoLog("fmRobotStart_Load", "Environment PC:\"v{0}\" MACAddr:\"{1}\" Firm:\"{2}\"", Application.ProductVersion, MelvivexMain.Instance.LastMacAddress, MelvivexMain.Instance.FirmwareVersion);

            // Keeps the dialog above other windows while the main form is hidden.
            TopMost = true;

            // The main form stays hidden while this dialog is open; no code in this class makes it
            // visible again.
            if (MelvivexMain.Instance.MainForm.Visible == true)
            {
                MelvivexMain.Instance.MainForm.Visible = false;
            }
        }

        /// <summary>
        /// Highlights picLED, sends each cmdLed entry, treats "W" entries as local pauses and
        /// restores the normal image. It returns false as soon as one send fails, leaving the
        /// remaining entries unsent.
        /// </summary>
        private bool ExecLED()
        {
            picLED.Image = Resource.Manager.Instance.GetImage(this, picLED, "Select");
            // The sends below block the UI thread, so DoEvents lets the highlighted image paint
            // before they start.
            System.Windows.Forms.Application.DoEvents();
            bool ret = true;
            CommReceiveEventArgs e;

            foreach (string cmd in cmdLed.Command)
            {
                string[] param = cmd.Split(',');

                // For "W,0.2", param is ["W", "0.2"], which gives Sleep(200).
                if (param[0] == "W")
                {
                    double wtm;
                    // An unparsable wait value is skipped without a pause, and the entry is still
                    // not sent.
                    if (Double.TryParse(param[1], out wtm))
                    {
                        System.Threading.Thread.Sleep((int)(wtm * 1000));
                    }
                    continue;
                }

                // LED commands pass 3000 here, where every other ArduinoSend call in this form
                // passes 5000.
                if (MelvivexMain.Instance.ArduinoSend(cmd, 3000, out e, true, false) == false)
                {
                    ret = false;
                    break;
                }
            }

            // The image is restored on success and on failure alike, because the loop only breaks
            // and never returns early.
            picLED.Image = Resource.Manager.Instance.GetImage(this, picLED);
            System.Windows.Forms.Application.DoEvents();

            if (ret == false)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Same highlight, send and restore pattern as ExecLED, applied to cmdSound, which has no
        /// local wait entries.
        /// </summary>
        private bool ExecSOUND()
        {
            picSOUND.Image = Resource.Manager.Instance.GetImage(this, picSOUND, "Select");
            System.Windows.Forms.Application.DoEvents();
            bool ret = true;
            CommReceiveEventArgs e;

            foreach (string cmd in cmdSound.Command)
            {
                if (MelvivexMain.Instance.ArduinoSend(cmd, 5000, out e, true, false) == false)
                {
                    ret = false;
                    break;
                }
            }

            picSOUND.Image = Resource.Manager.Instance.GetImage(this, picSOUND);
            System.Windows.Forms.Application.DoEvents();

            if (ret == false)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Same pattern applied to cmdVoice. The volume entry is sent first, so if it fails neither
        /// speech entry is sent.
        /// </summary>
        private bool ExecVOICE()
        {
            picVOICE.Image = Resource.Manager.Instance.GetImage(this, picVOICE, "Select");
            System.Windows.Forms.Application.DoEvents();
            bool ret = true;
            CommReceiveEventArgs e;

            foreach (string cmd in cmdVoice.Command)
            {
                if (MelvivexMain.Instance.ArduinoSend(cmd, 5000, out e, true, false) == false)
                {
                    ret = false;
                    break;
                }
            }

            picVOICE.Image = Resource.Manager.Instance.GetImage(this, picVOICE);
            System.Windows.Forms.Application.DoEvents();

            if (ret == false)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Sends cmdRip and parses each successful reply: the text is split on commas and field 1
        /// is shown in lbRIP, so a reply such as "X,42" shows 42.
        /// </summary>
        private bool ExecRIP()
        {
            picRIP.Image = Resource.Manager.Instance.GetImage(this, picRIP, "Select");
            System.Windows.Forms.Application.DoEvents();
            bool ret = true;
            CommReceiveEventArgs e;

            foreach (string cmd in cmdRip.Command)
            {
                if (MelvivexMain.Instance.ArduinoSend(cmd, 5000, out e, true, false) == true)
                {
                    string[] datas = e.ReceivedData.Split(',');
                    int val = 0;

                    // The combined test comes down to at least two fields. A reply with no comma,
                    // or with a non-integer second field, leaves lbRIP unchanged.
                    if ((datas.Length >= 1) && (datas.Length >= 2))
                    {
                        if (Int32.TryParse(datas[1], out val))
                        {
                            lbRIP.Text = val.ToString();
                        }
                    }
                }
                else
                {
                    ret = false;
                    break;
                }
            }

            picRIP.Image = Resource.Manager.Instance.GetImage(this, picRIP);
            System.Windows.Forms.Application.DoEvents();

            if (ret == false)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Sends cmdMic and, after each successful send, shows whatever MelvivexResponse.Mic holds
        /// in lbMIC. A failed send leaves the label unchanged.
        /// </summary>
        private bool ExecMIC()
        {
            picMIC.Image = Resource.Manager.Instance.GetImage(this, picMIC, "Select");
            System.Windows.Forms.Application.DoEvents();
            bool ret = true;
            CommReceiveEventArgs e;

            foreach (string cmd in cmdMic.Command)
            {
                if (MelvivexMain.Instance.ArduinoSend(cmd, 5000, out e, true, false) == true)
                {
                    // The value shown comes from MelvivexResponse.Mic, not from the reply text in
                    // e.
                    int val = MelvivexMain.Instance.MelvivexResponse.Mic;
                    lbMIC.Text = val.ToString();
                }
                else
                {
                    ret = false;
                    break;
                }
            }

            picMIC.Image = Resource.Manager.Instance.GetImage(this, picMIC);
            System.Windows.Forms.Application.DoEvents();

            if (ret == false)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Runs cmdFace with the usual highlight and restore. Every caller later runs ExecMotorOff
        /// whatever this returns.
        /// </summary>
        private bool ExecFACE()
        {
            picFACE.Image = Resource.Manager.Instance.GetImage(this, picFACE, "Select");
            System.Windows.Forms.Application.DoEvents();
            bool ret = true;
            CommReceiveEventArgs e;

            foreach (string cmd in cmdFace.Command)
            {
                if (MelvivexMain.Instance.ArduinoSend(cmd, 5000, out e, true, false) == false)
                {
                    ret = false;
                    break;
                }
            }

            picFACE.Image = Resource.Manager.Instance.GetImage(this, picFACE);
            System.Windows.Forms.Application.DoEvents();

            if (ret == false)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Runs cmdArm with the usual highlight and restore. A failure partway leaves the later
        /// moves unsent, and the callers still run ExecMotorOff.
        /// </summary>
        private bool ExecARM()
        {
            picARM.Image = Resource.Manager.Instance.GetImage(this, picARM, "Select");
            System.Windows.Forms.Application.DoEvents();
            bool ret = true;
            CommReceiveEventArgs e;

            foreach (string cmd in cmdArm.Command)
            {
                if (MelvivexMain.Instance.ArduinoSend(cmd, 5000, out e, true, false) == false)
                {
                    ret = false;
                    break;
                }
            }

            picARM.Image = Resource.Manager.Instance.GetImage(this, picARM);
            System.Windows.Forms.Application.DoEvents();

            if (ret == false)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Runs the 14-entry cmdFoot list. A failed send partway skips the remaining entries,
        /// including the final group of moves to 90 degrees.
        /// </summary>
        private bool ExecFOOT()
        {
            picFOOT.Image = Resource.Manager.Instance.GetImage(this, picFOOT, "Select");
            System.Windows.Forms.Application.DoEvents();
            bool ret = true;
            CommReceiveEventArgs e;

            foreach (string cmd in cmdFoot.Command)
            {
                if (MelvivexMain.Instance.ArduinoSend(cmd, 5000, out e, true, false) == false)
                {
                    ret = false;
                    break;
                }
            }

            picFOOT.Image = Resource.Manager.Instance.GetImage(this, picFOOT);
            System.Windows.Forms.Application.DoEvents();

            if (ret == false)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Sends the start-up list. Unlike the other Exec methods it always returns true, so
        /// btOK_Click goes on even when sends fail.
        /// </summary>
        private bool ExecInit()
        {
            CommReceiveEventArgs e;

            int i = 0;
            foreach (string cmd in initCmd.Command)
            {
                if (MelvivexMain.Instance.ArduinoSend(cmd, 5000, out e, true, false) == false)
                {
                    // Index 3 is the "#803" entry. If entry 3 fails, i becomes 4 and entry 4 is
                    // still sent; a failure at entry 5 ends the loop.
                    if(i != 3)
                    {
                        break;
                    }
                }
                i++;
            }

            return true;
        }

        /// <summary>
        /// Refreshes the battery label, waits one second, then sends endCmd. A failed send just
        /// stops, and no result reaches the caller.
        /// </summary>
        private void ExecMotorOff()
        {
            ExecCheckButtery();

            // Thread.Sleep blocks the UI thread for the full second, so the dialog does not
            // repaint during the wait.
            System.Threading.Thread.Sleep(1000);
            CommReceiveEventArgs e;

            foreach (string cmd in endCmd.Command)
            {
                if (MelvivexMain.Instance.ArduinoSend(cmd, 5000, out e, true, false) == false)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Runs the LED check once CheckComm passes and refreshes the battery only when every LED
        /// send succeeded; the RIP and MIC handlers follow the same rule.
        /// </summary>
        private void btLED_Click(object sender, EventArgs e)
        {
            if (CheckComm() == false)
            {
                return;
            }

            if (ExecLED() == true)
            {
                ExecCheckButtery();
            }
        }

        private void btRIP_Click(object sender, EventArgs e)
        {
            if (CheckComm() == false)
            {
                return;
            }

            if (ExecRIP() == true)
            {
                ExecCheckButtery();
            }
        }

        private void btMIC_Click(object sender, EventArgs e)
        {
            if (CheckComm() == false)
            {
                return;
            }

            if (ExecMIC() == true)
            {
                ExecCheckButtery();
            }
        }

        /// <summary>
        /// The movement handlers always call ExecMotorOff, even when a send failed partway, so the
        /// end command is attempted either way.
        /// </summary>
        private void btFACE_Click(object sender, EventArgs e)
        {
            if (CheckComm() == false)
            {
                return;
            }

            ExecFACE();
            ExecMotorOff();
        }

        private void btARM_Click(object sender, EventArgs e)
        {
            if (CheckComm() == false)
            {
                return;
            }

            ExecARM();
            ExecMotorOff();
        }

        private void btFOOT_Click(object sender, EventArgs e)
        {
            if (CheckComm() == false)
            {
                return;
            }

            ExecFOOT();
            ExecMotorOff();
        }

        /// <summary>
        /// The voice check runs even if the tone check failed, and the battery refresh follows
        /// whatever either returns.
        /// </summary>
        private void btSOUND_Click(object sender, EventArgs e)
        {
            if (CheckComm() == false)
            {
                return;
            }

            ExecSOUND();
            ExecVOICE();
            ExecCheckButtery();
        }
        #endregion

        #region "property method"
        /// <summary>
        /// Plain accessor pair over _owner_name with no validation. It must be set before OK is
        /// clicked to take effect.
        /// </summary>
        public String OwnerName
        {
            get
            {
                return _owner_name;
            }
            set
            {
                _owner_name = value;
            }
        }
        #endregion


        #region "event method"
        /// <summary>
        /// Closes the dialog with OK. For any owner other than "frmAssistConfirm" it first requires
        /// a working link, sets SpecialMode, applies the motor power limit, runs the start-up
        /// commands and switches the motors off.
        /// </summary>
        private void btOK_Click(object sender, EventArgs e)
        {
            if (OwnerName != "frmAssistConfirm")
            {
                // A failed communication check returns without setting DialogResult, so the dialog
                // stays open.
                if (CheckComm() == false)
                {
                    return;
                }

                InputState.CheckModifierKeys();

                // SpecialMode is set only when demo mode is on and the modifier state is exactly
                // Shift. Any other combination clears it, so a value left from an earlier run is
                // overwritten.
                if ((MelvivexMain.Instance.DemoMode == true) && (InputState.ModifierKeys == InputState.ModifierKeyState.Shift))
                {
                    MelvivexMain.Instance.SpecialMode = true;
                }
                else
                {
                    MelvivexMain.Instance.SpecialMode = false;
                }

                MelvivexMain.Instance.SetMotorPowerLimit(610);
                Program.InfoLog("btOK_Click", "開始画面で通常の開始時の[OK]ボタン押下");

                ExecInit();

                // ExecInit's result is not checked; the motors are switched off after it in every
                // case.
                ExecMotorOff();
            }
            else
            {
                Program.InfoLog("btOK_Click", "開始画面でアシストからの[OK]ボタン押下");
            }

            // Setting DialogResult closes the modal form. Once the form is hidden,
            // tmrInterval_Tick stops re-enabling the timer and OnUpdateBattery drops updates from
            // other threads.
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Closes with Cancel without sending anything to the robot.
        /// </summary>
        private void btBACK_Click(object sender, EventArgs e)
        {
            Program.InfoLog("btBACK_Click", "開始画面で[BACK]ボタン押下");
            DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Returns true only when the Arduino link is open and GetRobotInfo returns zero or more.
        /// Otherwise it shows an edition-specific message and returns false.
        /// </summary>
        private Boolean CheckComm()
        {
            Boolean ret = true;

            // Because of the else-if, GetRobotInfo is only called when the link is open.
            if (MelvivexMain.Instance.Arduino.IsOpen() == false)
            {
                ret = false;
            }
            else if (MelvivexMain.Instance.GetRobotInfo() < 0)
            {
                ret = false;
            }

            if (ret == false)
            {
                // The School edition and other editions get different message text under the same
                // caption and icon.
                if (MelvivexMain.Instance.Edition == MelvivexMain.MelvivexEdition.School)
                {
                    Program.ShowTeacherCall(this, "クムクムと通信できませんでした。\r\n先生を呼んでね。", "かくにん", System.Windows.Forms.MessageBoxButtons.OK,
                                        System.Windows.Forms.MessageBoxIcon.Asterisk);
                }
                else
                {
                    Program.ShowTeacherCall(this, "クムクムと通信できませんでした。\r\n電池があるか確認してね", "かくにん", System.Windows.Forms.MessageBoxButtons.OK,
                                        System.Windows.Forms.MessageBoxIcon.Asterisk);
                }

                return false;
            }

            return ret;
        }

        /// <summary>
        /// Runs every check in a fixed order and ignores each result, so a failed part does not
        /// stop the later ones. The motor-off step and two battery reads follow.
        /// </summary>
        private void btALL_Click(object sender, EventArgs e)
        {
            if (CheckComm() == false)
            {
                return;
            }

            Program.InfoLog("btALL_Click", "Function check 実行");

            ExecLED();
            ExecSOUND();
            ExecVOICE();
            ExecRIP();
            ExecMIC();
            ExecFACE();
            ExecARM();
            ExecFOOT();

            // ExecMotorOff already refreshes the battery before its one-second wait, so the call
            // below reads it again after the end command.
            ExecMotorOff();

            ExecCheckButtery();

            Program.InfoLog("btALL_Click", "Function check 終了");
        }
        #endregion

        /// <summary>
        /// Settable, so other code can replace or clear the callback; ExecCheckButtery calls
        /// whatever it holds.
        /// </summary>
        public UpdateBattaryDelegate UpdateBattery
        {
            set
            {
                _update_battery = value;
            }
            get
            {
                return _update_battery;
            }
        }


        /// <summary>
        /// Updates lblBattery on the UI thread. A call from another thread is marshalled with a
        /// synchronous Invoke, but dropped if the dialog already has a DialogResult or has been
        /// disposed.
        /// </summary>
        public void OnUpdateBattery(String rate)
        {
            if (this.InvokeRequired)
            {
                // Once a result is set the modal form is closing, and Invoke on a disposed form
                // throws, so the update is dropped instead.
                if (DialogResult != DialogResult.None)
                {
                    return;
                }

                if (this.IsDisposed == true)
                {
                    return;
                }

                this.Invoke(new UpdateBattaryDelegate(OnUpdateBattery), new object[] { rate });
                return;
            }
            lblBattery.Text = rate + " %";
            // Update forces an immediate repaint, because callers may keep the UI thread busy with
            // sends right afterwards.
            lblBattery.Update();
        }
        
        /// <summary>
        /// While the link is open, reads the firmware version and the motor power level rate, then
        /// passes the rate (or "---" when it is negative) to UpdateBattery. With the link closed it
        /// returns without touching either label.
        /// </summary>
        public void ExecCheckButtery()
        {
            string buttery = "---";

            if (MelvivexMain.Instance.Arduino.IsOpen() == true)
            {
                // Empty and "-.-.-" count as no version, and the label keeps its current text.
                if ((MelvivexMain.Instance.FirmwareVersion != String.Empty) && (MelvivexMain.Instance.FirmwareVersion != "-.-.-"))
                {
                    lblFirmVersion.Text = MelvivexMain.Instance.FirmwareVersion;
                }

                int value = MelvivexMain.Instance.GetMotorPowerLevelRate();
                // Zero is a valid reading: 0 shows "0 %", while -1 shows "--- %".
                if (0 <= value)
                {
                    buttery = value.ToString();
                }
            }
            else
            {
                return;
            }

            if (UpdateBattery != null)
            {
                UpdateBattery(buttery);
            }

            // Lets the label repaint and other queued messages run before control returns to the
            // caller.
            System.Windows.Forms.Application.DoEvents();

            return;
        }

        /// <summary>
        /// btBattery is set invisible in InitializeComponent, so this handler runs only if the
        /// button is made visible.
        /// </summary>
        private void btBattery_Click(object sender, EventArgs e)
        {
            ExecCheckButtery();

            return;
        }



        /// <summary>
        /// Polls the battery every 300 ms. The timer is disabled during the read so a slow
        /// ExecCheckButtery cannot overlap the next tick. It is re-enabled only while the form is
        /// visible, so polling stops once the dialog is hidden.
        /// </summary>
        private void tmrInterval_Tick(object sender, EventArgs e)
        {
            tmrInterval.Enabled = false;

            if (this.Visible == true)
            {
                ExecCheckButtery();
                tmrInterval.Enabled = true;
            }
        }

        /// <summary>
        /// Shows placeholders and repaints them at once, so old values are not displayed while
        /// ReconnectProc blocks. It then refreshes robot info and the labels.
        /// </summary>
        private void Reconnect_Click(object sender, EventArgs e)
        {
            Program.InfoLog("Reconnect_Click", "再接続");

            lblBattery.Text = "--- %";  
            lblBattery.Update();
            lblFirmVersion.Text = "-.-.-";
            lblFirmVersion.Update();

            MelvivexMain.Instance.ReconnectProc(this);

            // MelvivexMain.Instance.CheckButtery is separate from this form's ExecCheckButtery,
            // which runs afterwards to update the labels.
            MelvivexMain.Instance.CheckButtery();
            UpdateDispInfo();
            ExecCheckButtery();
        }

        /// <summary>
        /// Queries robot info and the power limit and ignores both return values. The firmware
        /// label is set from FirmwareVersion without the empty or "-.-.-" filter that
        /// ExecCheckButtery applies.
        /// </summary>
        private void UpdateDispInfo()
        {
            lblFirmVersion.Text = String.Empty;

            MelvivexMain.Instance.GetRobotInfo();
            lblFirmVersion.Text = MelvivexMain.Instance.FirmwareVersion;
            MelvivexMain.Instance.GetMotorPowerLimit();
        }

        private void button1_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Drops the back-reference set in Load, so the main form no longer holds this closed
        /// dialog.
        /// </summary>
        private void frmRobotStart_FormClosed(object sender, FormClosedEventArgs e)
        {
            MelvivexMain.Instance.MainForm.RobotStart = null;
        }

        #region "designer"
        /// <summary>
        /// Designer container. The timer is created through it, so Dispose releases the timer along
        /// with it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private Melvivex.Controls.ExButton btRIP;
        private Melvivex.Controls.ExButton btMIC;
        private Melvivex.Controls.ExButton btFACE;
        private Melvivex.Controls.ExButton btARM;
        private Melvivex.Controls.ExButton btSOUND;
        private Melvivex.Controls.ExButton btFOOT;
        private Melvivex.Controls.ExButton btOK;
        private Melvivex.Controls.ExButton btBACK;
        private Melvivex.Controls.ExButton btLED;
        private Melvivex.Controls.ExButton btALL;
        private System.Windows.Forms.PictureBox picLED;
        private System.Windows.Forms.PictureBox picSOUND;
        private System.Windows.Forms.PictureBox picVOICE;
        private System.Windows.Forms.PictureBox picMIC;
        private System.Windows.Forms.PictureBox picRIP;
        private System.Windows.Forms.PictureBox picFACE;
        private System.Windows.Forms.PictureBox picARM;
        private System.Windows.Forms.PictureBox picFOOT;
        private Melvivex.Controls.ExLabel lbRIP;
        private Melvivex.Controls.ExLabel lbMIC;
        private System.Windows.Forms.Label lblBattery;
        private Melvivex.Controls.ExButton btBattery;
        private System.Windows.Forms.Timer tmrInterval;
        private Melvivex.Controls.ExButton Reconnect;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Label lblTitleFirmVersion;
        private System.Windows.Forms.Label lblFirmVersion;

        /// <summary>
        /// Disposes the components container only on explicit disposal, then disposes the base
        /// form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-built layout: places the pictures, labels and buttons, wires the click, Tick,
        /// Load and FormClosed handlers and sets the timer interval to 300 ms.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.picLED = new System.Windows.Forms.PictureBox();
            this.picSOUND = new System.Windows.Forms.PictureBox();
            this.picVOICE = new System.Windows.Forms.PictureBox();
            this.picMIC = new System.Windows.Forms.PictureBox();
            this.picRIP = new System.Windows.Forms.PictureBox();
            this.picFACE = new System.Windows.Forms.PictureBox();
            this.picARM = new System.Windows.Forms.PictureBox();
            this.picFOOT = new System.Windows.Forms.PictureBox();
            this.lblBattery = new System.Windows.Forms.Label();
            this.tmrInterval = new System.Windows.Forms.Timer(this.components);
            this.button1 = new System.Windows.Forms.Button();
            this.lblTitleFirmVersion = new System.Windows.Forms.Label();
            this.lblFirmVersion = new System.Windows.Forms.Label();
            this.Reconnect = new Melvivex.Controls.ExButton();
            this.btBattery = new Melvivex.Controls.ExButton();
            this.lbMIC = new Melvivex.Controls.ExLabel();
            this.lbRIP = new Melvivex.Controls.ExLabel();
            this.btALL = new Melvivex.Controls.ExButton();
            this.btLED = new Melvivex.Controls.ExButton();
            this.btBACK = new Melvivex.Controls.ExButton();
            this.btOK = new Melvivex.Controls.ExButton();
            this.btFOOT = new Melvivex.Controls.ExButton();
            this.btSOUND = new Melvivex.Controls.ExButton();
            this.btARM = new Melvivex.Controls.ExButton();
            this.btFACE = new Melvivex.Controls.ExButton();
            this.btMIC = new Melvivex.Controls.ExButton();
            this.btRIP = new Melvivex.Controls.ExButton();
            ((System.ComponentModel.ISupportInitialize)(this.picLED)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picSOUND)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picVOICE)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picMIC)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picRIP)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picFACE)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picARM)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picFOOT)).BeginInit();
            this.SuspendLayout();

            this.picLED.BackColor = System.Drawing.Color.Transparent;
            this.picLED.ErrorImage = null;
            this.picLED.InitialImage = null;
            this.picLED.Location = new System.Drawing.Point(62, 158);
            this.picLED.Name = "picLED";
            this.picLED.Size = new System.Drawing.Size(32, 16);
            this.picLED.TabIndex = 12;
            this.picLED.TabStop = false;

            this.picSOUND.BackColor = System.Drawing.Color.Transparent;
            this.picSOUND.ErrorImage = null;
            this.picSOUND.InitialImage = null;
            this.picSOUND.Location = new System.Drawing.Point(62, 184);
            this.picSOUND.Name = "picSOUND";
            this.picSOUND.Size = new System.Drawing.Size(53, 16);
            this.picSOUND.TabIndex = 13;
            this.picSOUND.TabStop = false;

            this.picVOICE.BackColor = System.Drawing.Color.Transparent;
            this.picVOICE.ErrorImage = null;
            this.picVOICE.InitialImage = null;
            this.picVOICE.Location = new System.Drawing.Point(62, 212);
            this.picVOICE.Name = "picVOICE";
            this.picVOICE.Size = new System.Drawing.Size(53, 17);
            this.picVOICE.TabIndex = 13;
            this.picVOICE.TabStop = false;

            this.picMIC.BackColor = System.Drawing.Color.Transparent;
            this.picMIC.ErrorImage = null;
            this.picMIC.InitialImage = null;
            this.picMIC.Location = new System.Drawing.Point(62, 265);
            this.picMIC.Name = "picMIC";
            this.picMIC.Size = new System.Drawing.Size(28, 17);
            this.picMIC.TabIndex = 13;
            this.picMIC.TabStop = false;

            this.picRIP.BackColor = System.Drawing.Color.Transparent;
            this.picRIP.ErrorImage = null;
            this.picRIP.InitialImage = null;
            this.picRIP.Location = new System.Drawing.Point(62, 238);
            this.picRIP.Name = "picRIP";
            this.picRIP.Size = new System.Drawing.Size(53, 17);
            this.picRIP.TabIndex = 13;
            this.picRIP.TabStop = false;

            this.picFACE.BackColor = System.Drawing.Color.Transparent;
            this.picFACE.ErrorImage = null;
            this.picFACE.InitialImage = null;
            this.picFACE.Location = new System.Drawing.Point(62, 293);
            this.picFACE.Name = "picFACE";
            this.picFACE.Size = new System.Drawing.Size(44, 17);
            this.picFACE.TabIndex = 13;
            this.picFACE.TabStop = false;

            this.picARM.BackColor = System.Drawing.Color.Transparent;
            this.picARM.ErrorImage = null;
            this.picARM.InitialImage = null;
            this.picARM.Location = new System.Drawing.Point(62, 320);
            this.picARM.Name = "picARM";
            this.picARM.Size = new System.Drawing.Size(34, 17);
            this.picARM.TabIndex = 13;
            this.picARM.TabStop = false;

            this.picFOOT.BackColor = System.Drawing.Color.Transparent;
            this.picFOOT.ErrorImage = null;
            this.picFOOT.InitialImage = null;
            this.picFOOT.Location = new System.Drawing.Point(62, 346);
            this.picFOOT.Name = "picFOOT";
            this.picFOOT.Size = new System.Drawing.Size(43, 17);
            this.picFOOT.TabIndex = 13;
            this.picFOOT.TabStop = false;

            this.lblBattery.BackColor = System.Drawing.Color.Transparent;
            this.lblBattery.Location = new System.Drawing.Point(495, 124);
            this.lblBattery.Name = "lblBattery";
            this.lblBattery.Size = new System.Drawing.Size(56, 25);
            this.lblBattery.TabIndex = 16;
            this.lblBattery.Text = "---%";
            this.lblBattery.TextAlign = System.Drawing.ContentAlignment.MiddleRight;

            this.tmrInterval.Interval = 300;
            this.tmrInterval.Tick += new System.EventHandler(this.tmrInterval_Tick);

            this.button1.Location = new System.Drawing.Point(705, 6);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 27);
            this.button1.TabIndex = 19;
            this.button1.Text = "Debug";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Visible = false;
            this.button1.Click += new System.EventHandler(this.button1_Click);

            this.lblTitleFirmVersion.BackColor = System.Drawing.Color.Transparent;
            this.lblTitleFirmVersion.Font = new System.Drawing.Font("メイリオ", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.lblTitleFirmVersion.Location = new System.Drawing.Point(447, 8);
            this.lblTitleFirmVersion.Name = "lblTitleFirmVersion";
            this.lblTitleFirmVersion.Size = new System.Drawing.Size(146, 22);
            this.lblTitleFirmVersion.TabIndex = 20;
            this.lblTitleFirmVersion.Text = "Firmware version:";
            this.lblTitleFirmVersion.TextAlign = System.Drawing.ContentAlignment.MiddleRight;

            this.lblFirmVersion.BackColor = System.Drawing.Color.Transparent;
            this.lblFirmVersion.Font = new System.Drawing.Font("メイリオ", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.lblFirmVersion.Location = new System.Drawing.Point(599, 8);
            this.lblFirmVersion.Name = "lblFirmVersion";
            this.lblFirmVersion.Size = new System.Drawing.Size(100, 22);
            this.lblFirmVersion.TabIndex = 21;
            this.lblFirmVersion.Text = "-.-.-";
            this.lblFirmVersion.TextAlign = System.Drawing.ContentAlignment.MiddleRight;

            this.Reconnect.BackColor = System.Drawing.Color.DarkGray;
            this.Reconnect.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.Reconnect.FlatAppearance.BorderSize = 0;
            this.Reconnect.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.Reconnect.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.Reconnect.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.Reconnect.Location = new System.Drawing.Point(562, 51);
            this.Reconnect.Name = "Reconnect";
            this.Reconnect.NormalBackgroundImage = null;
            this.Reconnect.OverBackgroundImage = null;
            this.Reconnect.Size = new System.Drawing.Size(22, 22);
            this.Reconnect.TabIndex = 18;
            this.Reconnect.UseVisualStyleBackColor = false;
            this.Reconnect.Click += new System.EventHandler(this.Reconnect_Click);

            this.btBattery.BackColor = System.Drawing.Color.DarkGray;
            this.btBattery.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btBattery.FlatAppearance.BorderSize = 0;
            this.btBattery.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btBattery.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btBattery.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btBattery.Location = new System.Drawing.Point(562, 125);
            this.btBattery.Name = "btBattery";
            this.btBattery.NormalBackgroundImage = null;
            this.btBattery.OverBackgroundImage = null;
            this.btBattery.Size = new System.Drawing.Size(22, 22);
            this.btBattery.TabIndex = 17;
            this.btBattery.UseVisualStyleBackColor = false;
            this.btBattery.Visible = false;
            this.btBattery.Click += new System.EventHandler(this.btBattery_Click);

            this.lbMIC.BackColor = System.Drawing.Color.Transparent;
            this.lbMIC.Font = new System.Drawing.Font("メイリオ", 11F);
            this.lbMIC.Location = new System.Drawing.Point(143, 261);
            this.lbMIC.Name = "lbMIC";
            this.lbMIC.Size = new System.Drawing.Size(68, 20);
            this.lbMIC.TabIndex = 15;
            this.lbMIC.Text = "25";
            this.lbMIC.TextAlign = System.Drawing.ContentAlignment.MiddleRight;

            this.lbRIP.BackColor = System.Drawing.Color.Transparent;
            this.lbRIP.Font = new System.Drawing.Font("メイリオ", 11F);
            this.lbRIP.Location = new System.Drawing.Point(143, 234);
            this.lbRIP.Name = "lbRIP";
            this.lbRIP.Size = new System.Drawing.Size(68, 20);
            this.lbRIP.TabIndex = 14;
            this.lbRIP.Text = "25";
            this.lbRIP.TextAlign = System.Drawing.ContentAlignment.MiddleRight;

            this.btALL.BackColor = System.Drawing.Color.DarkGray;
            this.btALL.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btALL.FlatAppearance.BorderSize = 0;
            this.btALL.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btALL.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btALL.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btALL.Location = new System.Drawing.Point(32, 117);
            this.btALL.Name = "btALL";
            this.btALL.NormalBackgroundImage = null;
            this.btALL.OverBackgroundImage = null;
            this.btALL.Size = new System.Drawing.Size(22, 22);
            this.btALL.TabIndex = 10;
            this.btALL.UseVisualStyleBackColor = false;
            this.btALL.Click += new System.EventHandler(this.btALL_Click);

            this.btLED.BackColor = System.Drawing.Color.DarkGray;
            this.btLED.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btLED.FlatAppearance.BorderSize = 0;
            this.btLED.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btLED.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btLED.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btLED.Location = new System.Drawing.Point(303, 322);
            this.btLED.Name = "btLED";
            this.btLED.NormalBackgroundImage = null;
            this.btLED.OverBackgroundImage = null;
            this.btLED.Size = new System.Drawing.Size(22, 22);
            this.btLED.TabIndex = 9;
            this.btLED.UseVisualStyleBackColor = false;
            this.btLED.Click += new System.EventHandler(this.btLED_Click);

            this.btBACK.BackColor = System.Drawing.Color.DarkGray;
            this.btBACK.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btBACK.FlatAppearance.BorderSize = 0;
            this.btBACK.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btBACK.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btBACK.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btBACK.Location = new System.Drawing.Point(43, 386);
            this.btBACK.Name = "btBACK";
            this.btBACK.NormalBackgroundImage = null;
            this.btBACK.OverBackgroundImage = null;
            this.btBACK.Size = new System.Drawing.Size(111, 27);
            this.btBACK.TabIndex = 8;
            this.btBACK.UseVisualStyleBackColor = false;
            this.btBACK.Click += new System.EventHandler(this.btBACK_Click);

            this.btOK.BackColor = System.Drawing.Color.DarkGray;
            this.btOK.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btOK.FlatAppearance.BorderSize = 0;
            this.btOK.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btOK.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btOK.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btOK.Location = new System.Drawing.Point(169, 386);
            this.btOK.Name = "btOK";
            this.btOK.NormalBackgroundImage = null;
            this.btOK.OverBackgroundImage = null;
            this.btOK.Size = new System.Drawing.Size(111, 27);
            this.btOK.TabIndex = 7;
            this.btOK.UseVisualStyleBackColor = false;
            this.btOK.Click += new System.EventHandler(this.btOK_Click);

            this.btFOOT.BackColor = System.Drawing.Color.DarkGray;
            this.btFOOT.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btFOOT.FlatAppearance.BorderSize = 0;
            this.btFOOT.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btFOOT.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btFOOT.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btFOOT.Location = new System.Drawing.Point(722, 421);
            this.btFOOT.Name = "btFOOT";
            this.btFOOT.NormalBackgroundImage = null;
            this.btFOOT.OverBackgroundImage = null;
            this.btFOOT.Size = new System.Drawing.Size(22, 22);
            this.btFOOT.TabIndex = 6;
            this.btFOOT.UseVisualStyleBackColor = false;
            this.btFOOT.Click += new System.EventHandler(this.btFOOT_Click);

            this.btSOUND.BackColor = System.Drawing.Color.DarkGray;
            this.btSOUND.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btSOUND.FlatAppearance.BorderSize = 0;
            this.btSOUND.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btSOUND.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btSOUND.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btSOUND.Location = new System.Drawing.Point(511, 379);
            this.btSOUND.Name = "btSOUND";
            this.btSOUND.NormalBackgroundImage = null;
            this.btSOUND.OverBackgroundImage = null;
            this.btSOUND.Size = new System.Drawing.Size(22, 22);
            this.btSOUND.TabIndex = 5;
            this.btSOUND.UseVisualStyleBackColor = false;
            this.btSOUND.Click += new System.EventHandler(this.btSOUND_Click);

            this.btARM.BackColor = System.Drawing.Color.DarkGray;
            this.btARM.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btARM.FlatAppearance.BorderSize = 0;
            this.btARM.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btARM.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btARM.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btARM.Location = new System.Drawing.Point(722, 301);
            this.btARM.Name = "btARM";
            this.btARM.NormalBackgroundImage = null;
            this.btARM.OverBackgroundImage = null;
            this.btARM.Size = new System.Drawing.Size(22, 22);
            this.btARM.TabIndex = 4;
            this.btARM.UseVisualStyleBackColor = false;
            this.btARM.Click += new System.EventHandler(this.btARM_Click);

            this.btFACE.BackColor = System.Drawing.Color.DarkGray;
            this.btFACE.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btFACE.FlatAppearance.BorderSize = 0;
            this.btFACE.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btFACE.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btFACE.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btFACE.Location = new System.Drawing.Point(723, 204);
            this.btFACE.Name = "btFACE";
            this.btFACE.NormalBackgroundImage = null;
            this.btFACE.OverBackgroundImage = null;
            this.btFACE.Size = new System.Drawing.Size(22, 22);
            this.btFACE.TabIndex = 3;
            this.btFACE.UseVisualStyleBackColor = false;
            this.btFACE.Click += new System.EventHandler(this.btFACE_Click);

            this.btMIC.BackColor = System.Drawing.Color.DarkGray;
            this.btMIC.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btMIC.FlatAppearance.BorderSize = 0;
            this.btMIC.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btMIC.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btMIC.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btMIC.Location = new System.Drawing.Point(341, 220);
            this.btMIC.Name = "btMIC";
            this.btMIC.NormalBackgroundImage = null;
            this.btMIC.OverBackgroundImage = null;
            this.btMIC.Size = new System.Drawing.Size(22, 22);
            this.btMIC.TabIndex = 2;
            this.btMIC.UseVisualStyleBackColor = false;
            this.btMIC.Click += new System.EventHandler(this.btMIC_Click);

            this.btRIP.BackColor = System.Drawing.Color.DarkGray;
            this.btRIP.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btRIP.FlatAppearance.BorderSize = 0;
            this.btRIP.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btRIP.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btRIP.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btRIP.Location = new System.Drawing.Point(341, 155);
            this.btRIP.Name = "btRIP";
            this.btRIP.NormalBackgroundImage = null;
            this.btRIP.OverBackgroundImage = null;
            this.btRIP.Size = new System.Drawing.Size(22, 22);
            this.btRIP.TabIndex = 1;
            this.btRIP.UseVisualStyleBackColor = false;
            this.btRIP.Click += new System.EventHandler(this.btRIP_Click);

            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.ClientSize = new System.Drawing.Size(786, 499);
            this.ControlBox = false;
            this.Controls.Add(this.lblFirmVersion);
            this.Controls.Add(this.lblTitleFirmVersion);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.Reconnect);
            this.Controls.Add(this.btBattery);
            this.Controls.Add(this.lblBattery);
            this.Controls.Add(this.lbMIC);
            this.Controls.Add(this.lbRIP);
            this.Controls.Add(this.picRIP);
            this.Controls.Add(this.picFOOT);
            this.Controls.Add(this.picARM);
            this.Controls.Add(this.picFACE);
            this.Controls.Add(this.picMIC);
            this.Controls.Add(this.picVOICE);
            this.Controls.Add(this.picSOUND);
            this.Controls.Add(this.picLED);
            this.Controls.Add(this.btALL);
            this.Controls.Add(this.btLED);
            this.Controls.Add(this.btBACK);
            this.Controls.Add(this.btOK);
            this.Controls.Add(this.btFOOT);
            this.Controls.Add(this.btSOUND);
            this.Controls.Add(this.btARM);
            this.Controls.Add(this.btFACE);
            this.Controls.Add(this.btMIC);
            this.Controls.Add(this.btRIP);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("メイリオ", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmRobotStart";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "確認";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.frmRobotStart_FormClosed);
            this.Load += new System.EventHandler(this.fmRobotStart_Load);
            ((System.ComponentModel.ISupportInitialize)(this.picLED)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picSOUND)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picVOICE)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picMIC)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picRIP)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picFACE)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picARM)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picFOOT)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
