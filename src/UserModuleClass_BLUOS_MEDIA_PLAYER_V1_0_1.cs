/*
 * Connects one BluOS player, through a BluOSClient from the Ultamation library, to a control
 * program's digital, analog and string signals. Presses and value changes on the inputs call the
 * client's transport, mute, repeat, shuffle, volume, preset, language and CRPC methods. The client
 * reports back through delegates that FunctionMain assigns, and each callback writes its matching
 * feedback outputs. LogosSplusInitialize builds and registers every signal and binds the input
 * handlers, LogosSimplSharpInitialize creates the client, and FunctionMain wires the callbacks
 * before it calls Initialise with the module parameters. The play/pause toggle reads the state
 * feedback outputs back, so its choice depends on what the last state callback wrote.
 */
using System;
using Crestron.SimplSharp;                          				// For Basic SIMPL# Classes
using Crestron.Logos.SplusLibrary;
using Crestron.Logos.SplusObjects;
using Ultamation.SimplSharp.BluOS;


namespace UserModule_BLUOS_MEDIA_PLAYER_V1_0_1
{
    /// <summary>
    /// Each instance owns one set of signals and one BluOSClient in G_BLUOS, and every handler
    /// below works through that single client. So one module instance drives one player connection,
    /// chosen by the NAMEORIP, ZONE, CRPCPORT, ADAPTER and LANGUAGE parameters.
    /// </summary>
    public class UserModuleClass_BLUOS_MEDIA_PLAYER_V1_0_1 : SplusObject
    {
        static CCriticalSection g_criticalSection = new CCriticalSection();
        
        /// <summary>
        /// Digital input indices run from 0 to 12 with no gaps. Each constant is passed both to the
        /// DigitalInput constructor and as the key in m_DigitalInputList, so a signal's index and
        /// its list key always come from the same value.
        /// </summary>
        private const uint DEBUG__DigitalInput__ = 0;
        private const uint PLAY__DigitalInput__ = 1;
        private const uint PAUSE__DigitalInput__ = 2;
        private const uint PLAYPAUSE__DigitalInput__ = 3;
        private const uint SKIP_BACK__DigitalInput__ = 4;
        private const uint SKIP_FWD__DigitalInput__ = 5;
        private const uint MUTE_ON__DigitalInput__ = 6;
        private const uint MUTE_OFF__DigitalInput__ = 7;
        private const uint REPEAT_ALL__DigitalInput__ = 8;
        private const uint REPEAT_TRACK__DigitalInput__ = 9;
        private const uint REPEAT_OFF__DigitalInput__ = 10;
        private const uint SHUFFLE_ON__DigitalInput__ = 11;
        private const uint SHUFFLE_OFF__DigitalInput__ = 12;
        /// <summary>
        /// Analog and string inputs are numbered in one shared sequence, as the AnalogSerialInput
        /// suffix on all four shows: the analog volume and preset inputs take 0 and 1, and the
        /// string language and CRPC inputs continue at 2 and 3.
        /// </summary>
        private const uint VOLUME__POUND____AnalogSerialInput__ = 0;
        private const uint RECALL_PRESET__POUND____AnalogSerialInput__ = 1;
        private const uint LANGUAGE_CODE__DOLLAR____AnalogSerialInput__ = 2;
        private const uint CRPC_TO_DEVICE__DOLLAR____AnalogSerialInput__ = 3;
        /// <summary>
        /// The fourteen digital feedback outputs are numbered 0 to 13. The five play-state flags (1
        /// to 5) are written together by ONUPDATEDEVICESTATE, and the mute, repeat and shuffle
        /// groups are each written together by their own callback.
        /// </summary>
        private const uint IS_OFFLINE_FB__DigitalOutput__ = 0;
        private const uint IS_PLAYING_FB__DigitalOutput__ = 1;
        private const uint IS_PAUSED_FB__DigitalOutput__ = 2;
        private const uint IS_STOPPED_FB__DigitalOutput__ = 3;
        private const uint IS_STREAMING_FB__DigitalOutput__ = 4;
        private const uint IS_CONNECTING_FB__DigitalOutput__ = 5;
        private const uint VOLUME_IS_FIXED_FB__DigitalOutput__ = 6;
        private const uint MUTE_ON_FB__DigitalOutput__ = 7;
        private const uint MUTE_OFF_FB__DigitalOutput__ = 8;
        private const uint REPEAT_ALL_FB__DigitalOutput__ = 9;
        private const uint REPEAT_TRACK_FB__DigitalOutput__ = 10;
        private const uint REPEAT_OFF_FB__DigitalOutput__ = 11;
        private const uint SHUFFLE_ON_FB__DigitalOutput__ = 12;
        private const uint SHUFFLE_OFF_FB__DigitalOutput__ = 13;
        /// <summary>
        /// Analog and string outputs share one sequence: the four analog outputs (volume, volume
        /// dB, current and total seconds) take 0 to 3, and the seven string outputs continue from 4
        /// to 10, ending with the CRPC reply output.
        /// </summary>
        private const uint VOLUME_FB__POUND____AnalogSerialOutput__ = 0;
        private const uint VOLUME_DB_FB__POUND____AnalogSerialOutput__ = 1;
        private const uint CURRENT_SECS_FB__POUND____AnalogSerialOutput__ = 2;
        private const uint TOTAL_SECS_FB__POUND____AnalogSerialOutput__ = 3;
        private const uint PLAYER_NAME__DOLLAR____AnalogSerialOutput__ = 4;
        private const uint PLAYER_ICON_URL__DOLLAR____AnalogSerialOutput__ = 5;
        private const uint NOW_PLAYING_LINE1__DOLLAR____AnalogSerialOutput__ = 6;
        private const uint NOW_PLAYING_LINE2__DOLLAR____AnalogSerialOutput__ = 7;
        private const uint NOW_PLAYING_LINE3__DOLLAR____AnalogSerialOutput__ = 8;
        private const uint NOW_PLAYING_URL__DOLLAR____AnalogSerialOutput__ = 9;
        private const uint CRPC_FROM_DEVICE__DOLLAR____AnalogSerialOutput__ = 10;
        /// <summary>
        /// Parameter indices run from 10 to 14 in the order NAMEORIP, ZONE, CRPCPORT, ADAPTER,
        /// LANGUAGE. FunctionMain reads these values once, as the arguments to Initialise; changing
        /// them later has no effect in this code.
        /// </summary>
        private const uint NAMEORIP__Parameter__ = 10;
        private const uint ZONE__Parameter__ = 11;
        private const uint CRPCPORT__Parameter__ = 12;
        private const uint ADAPTER__Parameter__ = 13;
        private const uint LANGUAGE__Parameter__ = 14;
        
        /// <summary>
        /// All signal fields stay null until LogosSplusInitialize creates them, and every handler
        /// and callback below depends on that having happened first.
        /// </summary>
        DigitalInput DEBUG;
        DigitalInput PLAY;
        DigitalInput PAUSE;
        DigitalInput PLAYPAUSE;
        DigitalInput SKIP_BACK;
        DigitalInput SKIP_FWD;
        DigitalInput MUTE_ON;
        DigitalInput MUTE_OFF;
        DigitalInput REPEAT_ALL;
        DigitalInput REPEAT_TRACK;
        DigitalInput REPEAT_OFF;
        DigitalInput SHUFFLE_ON;
        DigitalInput SHUFFLE_OFF;
        AnalogInput VOLUME__POUND__;
        AnalogInput RECALL_PRESET__POUND__;
        StringInput LANGUAGE_CODE__DOLLAR__;
        StringInput CRPC_TO_DEVICE__DOLLAR__;
        /// <summary>
        /// Every feedback output is written only from a BluOSClient callback, except IS_OFFLINE_FB,
        /// which FunctionMain also drives high before the client is initialised. PLAYPAUSE_OnPush_4
        /// reads IS_PLAYING_FB and IS_STREAMING_FB back.
        /// </summary>
        DigitalOutput IS_OFFLINE_FB;
        DigitalOutput IS_PLAYING_FB;
        DigitalOutput IS_PAUSED_FB;
        DigitalOutput IS_STOPPED_FB;
        DigitalOutput IS_STREAMING_FB;
        DigitalOutput IS_CONNECTING_FB;
        DigitalOutput VOLUME_IS_FIXED_FB;
        DigitalOutput MUTE_ON_FB;
        DigitalOutput MUTE_OFF_FB;
        DigitalOutput REPEAT_ALL_FB;
        DigitalOutput REPEAT_TRACK_FB;
        DigitalOutput REPEAT_OFF_FB;
        DigitalOutput SHUFFLE_ON_FB;
        DigitalOutput SHUFFLE_OFF_FB;
        AnalogOutput VOLUME_FB__POUND__;
        AnalogOutput VOLUME_DB_FB__POUND__;
        AnalogOutput CURRENT_SECS_FB__POUND__;
        AnalogOutput TOTAL_SECS_FB__POUND__;
        StringOutput PLAYER_NAME__DOLLAR__;
        StringOutput PLAYER_ICON_URL__DOLLAR__;
        StringOutput NOW_PLAYING_LINE1__DOLLAR__;
        StringOutput NOW_PLAYING_LINE2__DOLLAR__;
        StringOutput NOW_PLAYING_LINE3__DOLLAR__;
        StringOutput NOW_PLAYING_URL__DOLLAR__;
        StringOutput CRPC_FROM_DEVICE__DOLLAR__;
        /// <summary>
        /// These parameters are only read in FunctionMain, where they are passed to
        /// G_BLUOS.Initialise. ZONE and ADAPTER are cast to ushort there, CRPCPORT's Value is
        /// passed as is, and the two string parameters are converted with ToSimplSharpString.
        /// </summary>
        StringParameter NAMEORIP;
        UShortParameter ZONE;
        UShortParameter CRPCPORT;
        UShortParameter ADAPTER;
        StringParameter LANGUAGE;
        /// <summary>
        /// The single client that all input handlers call and that all callbacks report from. It is
        /// created in LogosSimplSharpInitialize, and FunctionMain uses it, so it must already exist
        /// when FunctionMain runs.
        /// </summary>
        BluOSClient G_BLUOS;
        /// <summary>
        /// A scratch string, sized to 255 characters in LogosSplusInitialize, that
        /// ONUPDATEDEVICELINE1, LINE2, LINE3 and ONUPDATEDEVICEURL all share. Each of them
        /// overwrites it and then copies it to its own output, so its content after any call is
        /// simply the last string received.
        /// </summary>
        CrestronString _TMP;
        
        /// <summary>
        /// The non-volatile structure has no fields of its own, so the module keeps no values of
        /// its own in it. It is still created and handed to NVRAM at the end of
        /// LogosSplusInitialize.
        /// </summary>
        [SplusStructAttribute(-1, true, false)]
            public class SplusNVRAM : SplusStructureBase
        {
            public SplusNVRAM(SplusObject __caller__ ) : base( __caller__ ) {}
		
        }
        
        /// <summary>
        /// Stays null until LogosSplusInitialize creates it; that method assigns the same object to
        /// NVRAM.
        /// </summary>
        SplusNVRAM _SplusNVRAM = null;
        
        /// <summary>
        /// Wraps CEvent so that Reset, Set and Wait return int 1 or 0 instead of bool, the form
        /// that integer-style tests such as Functions.TestForTrue take. For example, Wait returns 1
        /// when the base Wait returns true within timeOutInMs and 0 when it returns false.
        /// </summary>
        public class __CEvent__ : CEvent
        { 
            public __CEvent__() {}
            public void Close() { base.Close(); }
            
            public int Reset() { return base.Reset() ? 1 : 0; }
            
            
            public int Set() { return base.Set() ? 1 : 0; }
            
            /// <summary>
            /// The timeout is passed unchanged to CEvent.Wait, and only its bool result is turned
            /// into 1 or 0.
            /// </summary>
            public int Wait( int timeOutInMs ) { return base.Wait( timeOutInMs ) ? 1 : 0; }
            
        } 
        
        /// <summary>
        /// Wraps CMutex the same way as __CEvent__. WaitForMutex gives 1 or 0 in place of the base
        /// bool, and Close and ReleaseMutex simply forward to the base class.
        /// </summary>
        public class __CMutex__ : CMutex
        { 
            public __CMutex__() {}
            public void Close() { base.Close(); }
            public void ReleaseMutex() { base.ReleaseMutex(); }
            /// <summary>
            /// The result is 1 when the base WaitForMutex returns true, otherwise 0.
            /// </summary>
            public int WaitForMutex() { return base.WaitForMutex() ? 1 : 0; }
            
        }
        
        /// <summary>
        /// FunctionMain assigns this as G_BLUOS.CrpcMessageOut, so it runs whenever the client
        /// emits a CRPC message. It forwards the text to CRPC_FROM_DEVICE, the reply path that
        /// pairs with CrpcMessageIn in CRPC_TO_DEVICE__DOLLAR___OnChange_16. There is no catch
        /// block, so an exception thrown here reaches the caller inside BluOSClient after
        /// ObjectFinallyHandler runs.
        /// </summary>
        public void CRPCMESSAGEOUTCALLBACK ( SimplSharpString CRPCOUT ) 
            { 
            // Each call gets a fresh local buffer of 255 characters, so concurrent CRPC callbacks
            // do not share a buffer the way the now-playing callbacks share _TMP.
            CrestronString __SPLS_TMPVAR__CRPCOUT_1__ = new CrestronString( Params.DEFAULT_STRING_ENCODING, 255, this );
            
            try
            {
                // Callbacks arrive from the client rather than from a signal event, so they open
                // their context with the delegate form of start code and close it with the
                // parameterless ObjectFinallyHandler. Keep that pair matched in any new callback.
                SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
                
                // ---- MAIN CODE BLOCK START ---- 
                
                __SPLS_TMPVAR__CRPCOUT_1__  .UpdateValue ( CRPCOUT . ToString ( )  ) ; 
                // The string is converted first into the CrestronString buffer and then pushed to
                // the output.
                CRPC_FROM_DEVICE__DOLLAR__  .UpdateValue ( __SPLS_TMPVAR__CRPCOUT_1__  ) ; 
                
                // ---- MAIN CODE BLOCK END ---- 
            }
            finally { ObjectFinallyHandler ( ) ; }
            
            }
            
        /// <summary>
        /// Assigned as UpdateConnectionState. The offline flag is written as 1 minus STATUS, so it
        /// is the inverse of the reported connection state: STATUS 1 gives IS_OFFLINE_FB 0, and
        /// STATUS 0 gives 1. The subtraction is done in int and cast to ushort, so it expects
        /// STATUS to be 0 or 1.
        /// </summary>
        public void ONUPDATECONNECTIONSTATUS ( ushort STATUS ) 
            { 
            try
            {
                SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
                
                // ---- MAIN CODE BLOCK START ---- 
                
                IS_OFFLINE_FB  .Value = (ushort) ( (1 - STATUS) ) ; 
                
                // ---- MAIN CODE BLOCK END ---- 
            }
            finally { ObjectFinallyHandler ( ) ; }
            
            }
            
        /// <summary>
        /// Assigned as UpdateDeviceInfo. The name and icon URL are not taken from the STATE
        /// argument; they are read from G_BLUOS's SpPlayerName and SpPlayerIconUrl properties at
        /// the moment of the call. So the client must have set those properties before it raises
        /// this callback.
        /// </summary>
        public void ONUPDATEDEVICEINFO ( ushort STATE ) 
            { 
            CrestronString __SPLS_TMPVAR__PLAYER_NAME_2__ = new CrestronString( Params.DEFAULT_STRING_ENCODING, 255, this );
            CrestronString __SPLS_TMPVAR__PLAYER_ICON_URL_3__ = new CrestronString( Params.DEFAULT_STRING_ENCODING, 255, this );
            
            try
            {
                SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
                
                // ---- MAIN CODE BLOCK START ---- 
                
                __SPLS_TMPVAR__PLAYER_NAME_2__  .UpdateValue ( G_BLUOS . SpPlayerName . ToString ( )  ) ; 
                // A separate local buffer is used for each of the two strings, so the name and the
                // icon URL cannot overwrite each other between conversion and output.
                PLAYER_NAME__DOLLAR__  .UpdateValue ( __SPLS_TMPVAR__PLAYER_NAME_2__  ) ; 
                __SPLS_TMPVAR__PLAYER_ICON_URL_3__  .UpdateValue ( G_BLUOS . SpPlayerIconUrl . ToString ( )  ) ; 
                PLAYER_ICON_URL__DOLLAR__  .UpdateValue ( __SPLS_TMPVAR__PLAYER_ICON_URL_3__  ) ; 
                
                // ---- MAIN CODE BLOCK END ---- 
            }
            finally { ObjectFinallyHandler ( ) ; }
            
            }
            
        /// <summary>
        /// Assigned as UpdateDeviceState. Play states are coded 1 playing, 2 paused, 3 stopped, 4
        /// streaming, 5 connecting. All five flags are rewritten on every call, so at most one is
        /// high. For example, STATE 4 sets IS_STREAMING_FB to 1 and the other four to 0, and any
        /// value outside 1 to 5, such as 0, clears all five.
        /// </summary>
        public void ONUPDATEDEVICESTATE ( ushort STATE ) 
            { 
            try
            {
                SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
                
                // ---- MAIN CODE BLOCK START ---- 
                
                IS_PLAYING_FB  .Value = (ushort) ( Functions.BoolToInt ( (STATE == 1) ) ) ; 
                // Writing all five flags, not just the new one, is what clears the flag left over
                // from the previous state.
                IS_PAUSED_FB  .Value = (ushort) ( Functions.BoolToInt ( (STATE == 2) ) ) ; 
                IS_STOPPED_FB  .Value = (ushort) ( Functions.BoolToInt ( (STATE == 3) ) ) ; 
                IS_STREAMING_FB  .Value = (ushort) ( Functions.BoolToInt ( (STATE == 4) ) ) ; 
                IS_CONNECTING_FB  .Value = (ushort) ( Functions.BoolToInt ( (STATE == 5) ) ) ; 
                
                // ---- MAIN CODE BLOCK END ---- 
            }
            finally { ObjectFinallyHandler ( ) ; }
            
            }
            
        /// <summary>
        /// Assigned as UpdateDeviceVolume. VAL is copied to VOLUME_FB unchanged, so the output
        /// shows whatever range BluOSClient reports, with no scaling here.
        /// </summary>
        public void ONUPDATEDEVICEVOLUME ( ushort VAL ) 
            { 
            try
            {
                SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
                
                // ---- MAIN CODE BLOCK START ---- 
                
                VOLUME_FB__POUND__  .Value = (ushort) ( VAL ) ; 
                
                // ---- MAIN CODE BLOCK END ---- 
            }
            finally { ObjectFinallyHandler ( ) ; }
            
            }
            
        /// <summary>
        /// Assigned as UpdateDeviceVolumeDb. The value arrives as a ushort and is copied unchanged,
        /// so any sign or offset in the dB figure is as BluOSClient encodes it.
        /// </summary>
        public void ONUPDATEDEVICEVOLUMEDB ( ushort VAL ) 
            { 
            try
            {
                SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
                
                // ---- MAIN CODE BLOCK START ---- 
                
                VOLUME_DB_FB__POUND__  .Value = (ushort) ( VAL ) ; 
                
                // ---- MAIN CODE BLOCK END ---- 
            }
            finally { ObjectFinallyHandler ( ) ; }
            
            }
            
        /// <summary>
        /// Assigned as UpdateDeviceVolumeFixed. STATE is copied straight to the digital output, so
        /// 1 drives it high and 0 low.
        /// </summary>
        public void ONUPDATEDEVICEVOLUMEFIXED ( ushort STATE ) 
            { 
            try
            {
                SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
                
                // ---- MAIN CODE BLOCK START ---- 
                
                VOLUME_IS_FIXED_FB  .Value = (ushort) ( STATE ) ; 
                
                // ---- MAIN CODE BLOCK END ---- 
            }
            finally { ObjectFinallyHandler ( ) ; }
            
            }
            
        /// <summary>
        /// Assigned as UpdateDeviceMute. MUTE_ON_FB takes STATE and MUTE_OFF_FB takes 1 minus
        /// STATE, so the two outputs are complements: STATE 1 gives on 1 and off 0, and STATE 0
        /// gives on 0 and off 1. This relies on STATE being 0 or 1.
        /// </summary>
        public void ONUPDATEDEVICEMUTE ( ushort STATE ) 
            { 
            try
            {
                SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
                
                // ---- MAIN CODE BLOCK START ---- 
                
                MUTE_ON_FB  .Value = (ushort) ( STATE ) ; 
                // The int result of the subtraction is cast back to ushort for the output.
                MUTE_OFF_FB  .Value = (ushort) ( (1 - STATE) ) ; 
                
                // ---- MAIN CODE BLOCK END ---- 
            }
            finally { ObjectFinallyHandler ( ) ; }
            
            }
            
        /// <summary>
        /// Assigned as UpdateDeviceRepeat. The mode codes are 0 all, 1 track, 2 off, the same codes
        /// the REPEAT_ALL, REPEAT_TRACK and REPEAT_OFF press handlers send to DirectRepeat, so a
        /// press and its feedback line up. Any other value clears all three flags.
        /// </summary>
        public void ONUPDATEDEVICEREPEAT ( ushort STATE ) 
            { 
            try
            {
                SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
                
                // ---- MAIN CODE BLOCK START ---- 
                
                REPEAT_ALL_FB  .Value = (ushort) ( Functions.BoolToInt ( (STATE == 0) ) ) ; 
                REPEAT_TRACK_FB  .Value = (ushort) ( Functions.BoolToInt ( (STATE == 1) ) ) ; 
                REPEAT_OFF_FB  .Value = (ushort) ( Functions.BoolToInt ( (STATE == 2) ) ) ; 
                
                // ---- MAIN CODE BLOCK END ---- 
            }
            finally { ObjectFinallyHandler ( ) ; }
            
            }
            
        /// <summary>
        /// Assigned as UpdateDeviceShuffle. This is the same complement pattern as mute: STATE 1
        /// gives SHUFFLE_ON_FB 1 and SHUFFLE_OFF_FB 0, matching DirectShuffle(1) in
        /// SHUFFLE_ON_OnPush_12.
        /// </summary>
        public void ONUPDATEDEVICESHUFFLE ( ushort STATE ) 
            { 
            try
            {
                SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
                
                // ---- MAIN CODE BLOCK START ---- 
                
                SHUFFLE_ON_FB  .Value = (ushort) ( STATE ) ; 
                SHUFFLE_OFF_FB  .Value = (ushort) ( (1 - STATE) ) ; 
                
                // ---- MAIN CODE BLOCK END ---- 
            }
            finally { ObjectFinallyHandler ( ) ; }
            
            }
            
        /// <summary>
        /// Assigned as UpdateDevicePosition. The playback position is copied unchanged to
        /// CURRENT_SECS_FB, so the output reflects whatever unit and range the client reports.
        /// </summary>
        public void ONUPDATEDEVICEPOSITION ( ushort VAL ) 
            { 
            try
            {
                SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
                
                // ---- MAIN CODE BLOCK START ---- 
                
                CURRENT_SECS_FB__POUND__  .Value = (ushort) ( VAL ) ; 
                
                // ---- MAIN CODE BLOCK END ---- 
            }
            finally { ObjectFinallyHandler ( ) ; }
            
            }
            
        /// <summary>
        /// Assigned as UpdateDeviceLength. The track length is copied unchanged to TOTAL_SECS_FB,
        /// alongside the position from ONUPDATEDEVICEPOSITION.
        /// </summary>
        public void ONUPDATEDEVICELENGTH ( ushort VAL ) 
            { 
            try
            {
                SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
                
                // ---- MAIN CODE BLOCK START ---- 
                
                TOTAL_SECS_FB__POUND__  .Value = (ushort) ( VAL ) ; 
                
                // ---- MAIN CODE BLOCK END ---- 
            }
            finally { ObjectFinallyHandler ( ) ; }
            
            }
            
        /// <summary>
        /// Assigned as UpdateDeviceLine1. The text passes through the shared _TMP buffer on its way
        /// to the output, so its length is bound by _TMP's 255-character size.
        /// </summary>
        public void ONUPDATEDEVICELINE1 ( SimplSharpString STR ) 
            { 
            try
            {
                SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
                
                // ---- MAIN CODE BLOCK START ---- 
                
                _TMP  .UpdateValue ( STR . ToString ( )  ) ; 
                // The output is set from _TMP right after _TMP is filled, and nothing in between
                // reads or changes _TMP.
                NOW_PLAYING_LINE1__DOLLAR__  .UpdateValue ( _TMP  ) ; 
                
                // ---- MAIN CODE BLOCK END ---- 
            }
            finally { ObjectFinallyHandler ( ) ; }
            
            }
            
        public void ONUPDATEDEVICELINE2 ( SimplSharpString STR ) 
            { 
            try
            {
                SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
                
                // ---- MAIN CODE BLOCK START ---- 
                
                _TMP  .UpdateValue ( STR . ToString ( )  ) ; 
                NOW_PLAYING_LINE2__DOLLAR__  .UpdateValue ( _TMP  ) ; 
                
                // ---- MAIN CODE BLOCK END ---- 
            }
            finally { ObjectFinallyHandler ( ) ; }
            
            }
            
        public void ONUPDATEDEVICELINE3 ( SimplSharpString STR ) 
            { 
            try
            {
                SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
                
                // ---- MAIN CODE BLOCK START ---- 
                
                _TMP  .UpdateValue ( STR . ToString ( )  ) ; 
                NOW_PLAYING_LINE3__DOLLAR__  .UpdateValue ( _TMP  ) ; 
                
                // ---- MAIN CODE BLOCK END ---- 
            }
            finally { ObjectFinallyHandler ( ) ; }
            
            }
            
        /// <summary>
        /// Assigned as UpdateDeviceUrl. The now-playing URL goes through the shared _TMP buffer to
        /// NOW_PLAYING_URL, like the three text lines.
        /// </summary>
        public void ONUPDATEDEVICEURL ( SimplSharpString STR ) 
            { 
            try
            {
                SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
                
                // ---- MAIN CODE BLOCK START ---- 
                
                _TMP  .UpdateValue ( STR . ToString ( )  ) ; 
                NOW_PLAYING_URL__DOLLAR__  .UpdateValue ( _TMP  ) ; 
                
                // ---- MAIN CODE BLOCK END ---- 
            }
            finally { ObjectFinallyHandler ( ) ; }
            
            }
            
        /// <summary>
        /// DEBUG is the one input handled on both edges. A press turns client debugging on with
        /// Debug(1), and the release in DEBUG_OnRelease_1 turns it off with Debug(0), so debugging
        /// lasts only while the input is held high.
        /// </summary>
        object DEBUG_OnPush_0 ( Object __EventInfo__ )
        
            { 
            SignalEventArgs __eInfo__ = (SignalEventArgs) __EventInfo__;
            try
            {
                SplusExecutionContext __context__ = SplusThreadStartCode( __eInfo__ );
                
                // ---- MAIN CODE BLOCK START ---- 
                 
                G_BLUOS . Debug ( (ushort)( 1 ) ) ; 
                // Asking for the discovered-device list right after enabling debugging means it is
                // produced while debug is already on.
                G_BLUOS . ListDiscoveredDevices ( ) ; 
                
                
                
                // ---- MAIN CODE BLOCK END ---- 
                }
                
                catch ( Exception __e__4__ ) { ObjectCatchHandler ( __e__4__ ) ; }
                finally { ObjectFinallyHandler ( __eInfo__ ) ; }
                // Each input handler catches any exception through ObjectCatchHandler, unlike the
                // client callbacks, and then returns this to the event dispatcher.
                return this;
                
            }
            
        /// <summary>
        /// Bound to OnDigitalRelease of DEBUG, not OnDigitalPush; it is the only release handler in
        /// the module.
        /// </summary>
        object DEBUG_OnRelease_1 ( Object __EventInfo__ )
        
            { 
            SignalEventArgs __eInfo__ = (SignalEventArgs) __EventInfo__;
            try
            {
                SplusExecutionContext __context__ = SplusThreadStartCode( __eInfo__ );
                
                // ---- MAIN CODE BLOCK START ---- 
                 
                G_BLUOS . Debug ( (ushort)( 0 ) ) ; 
                
                
                
                // ---- MAIN CODE BLOCK END ---- 
                }
                
                catch ( Exception __e__5__ ) { ObjectCatchHandler ( __e__5__ ) ; }
                finally { ObjectFinallyHandler ( __eInfo__ ) ; }
                return this;
                
            }
            
        /// <summary>
        /// Sends an explicit play command with no check of the current state, unlike PLAYPAUSE.
        /// </summary>
        object PLAY_OnPush_2 ( Object __EventInfo__ )
        
            { 
            SignalEventArgs __eInfo__ = (SignalEventArgs) __EventInfo__;
            try
            {
                SplusExecutionContext __context__ = SplusThreadStartCode( __eInfo__ );
                
                // ---- MAIN CODE BLOCK START ---- 
                 
                G_BLUOS . DirectPlay ( ) ; 
                
                
                
                // ---- MAIN CODE BLOCK END ---- 
                }
                
                catch ( Exception __e__6__ ) { ObjectCatchHandler ( __e__6__ ) ; }
                finally { ObjectFinallyHandler ( __eInfo__ ) ; }
                return this;
                
            }
            
        /// <summary>
        /// Sends an explicit pause command with no check of the current state.
        /// </summary>
        object PAUSE_OnPush_3 ( Object __EventInfo__ )
        
            { 
            SignalEventArgs __eInfo__ = (SignalEventArgs) __EventInfo__;
            try
            {
                SplusExecutionContext __context__ = SplusThreadStartCode( __eInfo__ );
                
                // ---- MAIN CODE BLOCK START ---- 
                 
                G_BLUOS . DirectPause ( ) ; 
                
                
                
                // ---- MAIN CODE BLOCK END ---- 
                }
                
                catch ( Exception __e__7__ ) { ObjectCatchHandler ( __e__7__ ) ; }
                finally { ObjectFinallyHandler ( __eInfo__ ) ; }
                return this;
                
            }
            
        /// <summary>
        /// Toggles play and pause based on the feedback this module last wrote, not by asking the
        /// player. It pauses when IS_PLAYING_FB or IS_STREAMING_FB is high and otherwise plays. For
        /// example, after state 4 (streaming) it pauses, while after state 2, 3 or 5 it plays.
        /// Before any state callback has set either flag, it plays.
        /// </summary>
        object PLAYPAUSE_OnPush_4 ( Object __EventInfo__ )
        
            { 
            SignalEventArgs __eInfo__ = (SignalEventArgs) __EventInfo__;
            try
            {
                SplusExecutionContext __context__ = SplusThreadStartCode( __eInfo__ );
                
                // ---- MAIN CODE BLOCK START ---- 
                 
                if ( Functions.TestForTrue  ( ( Functions.BoolToInt( Functions.TestForTrue( IS_PLAYING_FB  .Value) || Functions.TestForTrue( IS_STREAMING_FB  .Value) ))  ) ) 
                    {
                    // Streaming is treated like playing, so a press during a stream pauses it.
                    G_BLUOS . DirectPause ( ) ; 
                    }
                
                else 
                    { 
                    // Paused, stopped, connecting and unreported states all lead here.
                    G_BLUOS . DirectPlay ( ) ; 
                    } 
                
                
                
                // ---- MAIN CODE BLOCK END ---- 
                }
                
                catch ( Exception __e__8__ ) { ObjectCatchHandler ( __e__8__ ) ; }
                finally { ObjectFinallyHandler ( __eInfo__ ) ; }
                return this;
                
            }
            
        /// <summary>
        /// A single press sends one DirectSkipBack call; the release is not handled.
        /// </summary>
        object SKIP_BACK_OnPush_5 ( Object __EventInfo__ )
        
            { 
            SignalEventArgs __eInfo__ = (SignalEventArgs) __EventInfo__;
            try
            {
                SplusExecutionContext __context__ = SplusThreadStartCode( __eInfo__ );
                
                // ---- MAIN CODE BLOCK START ---- 
                 
                G_BLUOS . DirectSkipBack ( ) ; 
                
                
                
                // ---- MAIN CODE BLOCK END ---- 
                }
                
                catch ( Exception __e__9__ ) { ObjectCatchHandler ( __e__9__ ) ; }
                finally { ObjectFinallyHandler ( __eInfo__ ) ; }
                return this;
                
            }
            
        /// <summary>
        /// A single press sends one DirectSkipFwd call; the release is not handled.
        /// </summary>
        object SKIP_FWD_OnPush_6 ( Object __EventInfo__ )
        
            { 
            SignalEventArgs __eInfo__ = (SignalEventArgs) __EventInfo__;
            try
            {
                SplusExecutionContext __context__ = SplusThreadStartCode( __eInfo__ );
                
                // ---- MAIN CODE BLOCK START ---- 
                 
                G_BLUOS . DirectSkipFwd ( ) ; 
                
                
                
                // ---- MAIN CODE BLOCK END ---- 
                }
                
                catch ( Exception __e__10__ ) { ObjectCatchHandler ( __e__10__ ) ; }
                finally { ObjectFinallyHandler ( __eInfo__ ) ; }
                return this;
                
            }
            
        /// <summary>
        /// Sends mute on with DirectMute(1), the same 1 that ONUPDATEDEVICEMUTE maps to MUTE_ON_FB
        /// high.
        /// </summary>
        object MUTE_ON_OnPush_7 ( Object __EventInfo__ )
        
            { 
            SignalEventArgs __eInfo__ = (SignalEventArgs) __EventInfo__;
            try
            {
                SplusExecutionContext __context__ = SplusThreadStartCode( __eInfo__ );
                
                // ---- MAIN CODE BLOCK START ---- 
                 
                G_BLUOS . DirectMute ( (ushort)( 1 ) ) ; 
                
                
                
                // ---- MAIN CODE BLOCK END ---- 
                }
                
                catch ( Exception __e__11__ ) { ObjectCatchHandler ( __e__11__ ) ; }
                finally { ObjectFinallyHandler ( __eInfo__ ) ; }
                return this;
                
            }
            
        /// <summary>
        /// Sends mute off with DirectMute(0), the value that drives MUTE_OFF_FB high in
        /// ONUPDATEDEVICEMUTE.
        /// </summary>
        object MUTE_OFF_OnPush_8 ( Object __EventInfo__ )
        
            { 
            SignalEventArgs __eInfo__ = (SignalEventArgs) __EventInfo__;
            try
            {
                SplusExecutionContext __context__ = SplusThreadStartCode( __eInfo__ );
                
                // ---- MAIN CODE BLOCK START ---- 
                 
                G_BLUOS . DirectMute ( (ushort)( 0 ) ) ; 
                
                
                
                // ---- MAIN CODE BLOCK END ---- 
                }
                
                catch ( Exception __e__12__ ) { ObjectCatchHandler ( __e__12__ ) ; }
                finally { ObjectFinallyHandler ( __eInfo__ ) ; }
                return this;
                
            }
            
        /// <summary>
        /// Sends DirectRepeat(0), repeat all. The three repeat handlers use codes 0, 1 and 2,
        /// matching the decoding in ONUPDATEDEVICEREPEAT; keep both sides aligned if the codes
        /// change.
        /// </summary>
        object REPEAT_ALL_OnPush_9 ( Object __EventInfo__ )
        
            { 
            SignalEventArgs __eInfo__ = (SignalEventArgs) __EventInfo__;
            try
            {
                SplusExecutionContext __context__ = SplusThreadStartCode( __eInfo__ );
                
                // ---- MAIN CODE BLOCK START ---- 
                 
                G_BLUOS . DirectRepeat ( (ushort)( 0 ) ) ; 
                
                
                
                // ---- MAIN CODE BLOCK END ---- 
                }
                
                catch ( Exception __e__13__ ) { ObjectCatchHandler ( __e__13__ ) ; }
                finally { ObjectFinallyHandler ( __eInfo__ ) ; }
                return this;
                
            }
            
        /// <summary>
        /// Sends DirectRepeat(1), repeat track.
        /// </summary>
        object REPEAT_TRACK_OnPush_10 ( Object __EventInfo__ )
        
            { 
            SignalEventArgs __eInfo__ = (SignalEventArgs) __EventInfo__;
            try
            {
                SplusExecutionContext __context__ = SplusThreadStartCode( __eInfo__ );
                
                // ---- MAIN CODE BLOCK START ---- 
                 
                G_BLUOS . DirectRepeat ( (ushort)( 1 ) ) ; 
                
                
                
                // ---- MAIN CODE BLOCK END ---- 
                }
                
                catch ( Exception __e__14__ ) { ObjectCatchHandler ( __e__14__ ) ; }
                finally { ObjectFinallyHandler ( __eInfo__ ) ; }
                return this;
                
            }
            
        /// <summary>
        /// Sends DirectRepeat(2), repeat off.
        /// </summary>
        object REPEAT_OFF_OnPush_11 ( Object __EventInfo__ )
        
            { 
            SignalEventArgs __eInfo__ = (SignalEventArgs) __EventInfo__;
            try
            {
                SplusExecutionContext __context__ = SplusThreadStartCode( __eInfo__ );
                
                // ---- MAIN CODE BLOCK START ---- 
                 
                G_BLUOS . DirectRepeat ( (ushort)( 2 ) ) ; 
                
                
                
                // ---- MAIN CODE BLOCK END ---- 
                }
                
                catch ( Exception __e__15__ ) { ObjectCatchHandler ( __e__15__ ) ; }
                finally { ObjectFinallyHandler ( __eInfo__ ) ; }
                return this;
                
            }
            
        /// <summary>
        /// Sends DirectShuffle(1), the value that ONUPDATEDEVICESHUFFLE maps to SHUFFLE_ON_FB.
        /// </summary>
        object SHUFFLE_ON_OnPush_12 ( Object __EventInfo__ )
        
            { 
            SignalEventArgs __eInfo__ = (SignalEventArgs) __EventInfo__;
            try
            {
                SplusExecutionContext __context__ = SplusThreadStartCode( __eInfo__ );
                
                // ---- MAIN CODE BLOCK START ---- 
                 
                G_BLUOS . DirectShuffle ( (ushort)( 1 ) ) ; 
                
                
                
                // ---- MAIN CODE BLOCK END ---- 
                }
                
                catch ( Exception __e__16__ ) { ObjectCatchHandler ( __e__16__ ) ; }
                finally { ObjectFinallyHandler ( __eInfo__ ) ; }
                return this;
                
            }
            
        /// <summary>
        /// Sends DirectShuffle(0), shuffle off.
        /// </summary>
        object SHUFFLE_OFF_OnPush_13 ( Object __EventInfo__ )
        
            { 
            SignalEventArgs __eInfo__ = (SignalEventArgs) __EventInfo__;
            try
            {
                SplusExecutionContext __context__ = SplusThreadStartCode( __eInfo__ );
                
                // ---- MAIN CODE BLOCK START ---- 
                 
                G_BLUOS . DirectShuffle ( (ushort)( 0 ) ) ; 
                
                
                
                // ---- MAIN CODE BLOCK END ---- 
                }
                
                catch ( Exception __e__17__ ) { ObjectCatchHandler ( __e__17__ ) ; }
                finally { ObjectFinallyHandler ( __eInfo__ ) ; }
                return this;
                
            }
            
        /// <summary>
        /// Runs on every analog change of the volume input and passes its UshortValue straight to
        /// DirectVolume, so a ramping input sends one command per change, with no scaling in this
        /// module.
        /// </summary>
        object VOLUME__POUND___OnChange_14 ( Object __EventInfo__ )
        
            { 
            SignalEventArgs __eInfo__ = (SignalEventArgs) __EventInfo__;
            try
            {
                SplusExecutionContext __context__ = SplusThreadStartCode( __eInfo__ );
                
                // ---- MAIN CODE BLOCK START ---- 
                 
                G_BLUOS . DirectVolume ( (ushort)( VOLUME__POUND__  .UshortValue ) ) ; 
                
                
                
                // ---- MAIN CODE BLOCK END ---- 
                }
                
                catch ( Exception __e__18__ ) { ObjectCatchHandler ( __e__18__ ) ; }
                finally { ObjectFinallyHandler ( __eInfo__ ) ; }
                return this;
                
            }
            
        /// <summary>
        /// Runs on an analog change and passes the new value to RecallPreset as the preset number,
        /// unchanged.
        /// </summary>
        object RECALL_PRESET__POUND___OnChange_15 ( Object __EventInfo__ )
        
            { 
            SignalEventArgs __eInfo__ = (SignalEventArgs) __EventInfo__;
            try
            {
                SplusExecutionContext __context__ = SplusThreadStartCode( __eInfo__ );
                
                // ---- MAIN CODE BLOCK START ---- 
                 
                G_BLUOS . RecallPreset ( (ushort)( RECALL_PRESET__POUND__  .UshortValue ) ) ; 
                
                
                
                // ---- MAIN CODE BLOCK END ---- 
                }
                
                catch ( Exception __e__19__ ) { ObjectCatchHandler ( __e__19__ ) ; }
                finally { ObjectFinallyHandler ( __eInfo__ ) ; }
                return this;
                
            }
            
        /// <summary>
        /// Forwards each change of the CRPC input, up to 255 characters as sized in
        /// LogosSplusInitialize, to the client's CrpcMessageIn. Replies come back separately
        /// through CRPCMESSAGEOUTCALLBACK on CRPC_FROM_DEVICE.
        /// </summary>
        object CRPC_TO_DEVICE__DOLLAR___OnChange_16 ( Object __EventInfo__ )
        
            { 
            SignalEventArgs __eInfo__ = (SignalEventArgs) __EventInfo__;
            try
            {
                SplusExecutionContext __context__ = SplusThreadStartCode( __eInfo__ );
                
                // ---- MAIN CODE BLOCK START ---- 
                 
                G_BLUOS . CrpcMessageIn ( CRPC_TO_DEVICE__DOLLAR__ .ToSimplSharpString ( ) ) ; 
                
                
                
                // ---- MAIN CODE BLOCK END ---- 
                }
                
                catch ( Exception __e__20__ ) { ObjectCatchHandler ( __e__20__ ) ; }
                finally { ObjectFinallyHandler ( __eInfo__ ) ; }
                return this;
                
            }
            
        /// <summary>
        /// Passes the new language code to SetLanguage. The input holds at most 4 characters as
        /// created in LogosSplusInitialize, while the LANGUAGE parameter is used only once, at
        /// Initialise.
        /// </summary>
        object LANGUAGE_CODE__DOLLAR___OnChange_17 ( Object __EventInfo__ )
        
            { 
            SignalEventArgs __eInfo__ = (SignalEventArgs) __EventInfo__;
            try
            {
                SplusExecutionContext __context__ = SplusThreadStartCode( __eInfo__ );
                
                // ---- MAIN CODE BLOCK START ---- 
                 
                G_BLUOS . SetLanguage ( LANGUAGE_CODE__DOLLAR__ .ToSimplSharpString ( ) ) ; 
                
                
                
                // ---- MAIN CODE BLOCK END ---- 
                }
                
                catch ( Exception __e__21__ ) { ObjectCatchHandler ( __e__21__ ) ; }
                finally { ObjectFinallyHandler ( __eInfo__ ) ; }
                return this;
                
            }
            
        /// <summary>
        /// Start-up sequence: mark the player offline, register every client callback, and only
        /// then call Initialise. Registering first means any update the client raises during or
        /// after Initialise already has a handler. G_BLUOS must already exist from
        /// LogosSimplSharpInitialize. If Initialise throws, ObjectCatchHandler handles it and the
        /// callbacks stay assigned.
        /// </summary>
        public override object FunctionMain (  object __obj__ ) 
            {
            try
            {
                SplusExecutionContext __context__ = SplusFunctionMainStartCode();
                
                // ---- MAIN CODE BLOCK START ---- 
                 
                
                IS_OFFLINE_FB  .Value = (ushort) ( 1 ) ; 
                
                // Until this callback first reports a connected status, IS_OFFLINE_FB stays at the
                // 1 set just above.
                G_BLUOS . UpdateConnectionState = new BluOSClient.SPlusIntegerDelegate( ONUPDATECONNECTIONSTATUS ) ; 
                
                // CRPC output uses the string delegate type, unlike the integer-valued status
                // callbacks.
                G_BLUOS . CrpcMessageOut = new BluOSClient.SPlusStringDelegate( CRPCMESSAGEOUTCALLBACK ) ; 
                
                
                // Device info reaches its handler only as a notification; ONUPDATEDEVICEINFO then
                // reads the name and icon from G_BLUOS properties itself.
                G_BLUOS . UpdateDeviceInfo = new BluOSClient.SPlusIntegerDelegate( ONUPDATEDEVICEINFO ) ; 
                G_BLUOS . UpdateDeviceState = new BluOSClient.SPlusIntegerDelegate( ONUPDATEDEVICESTATE ) ; 
                
                G_BLUOS . UpdateDeviceVolume = new BluOSClient.SPlusIntegerDelegate( ONUPDATEDEVICEVOLUME ) ; 
                G_BLUOS . UpdateDeviceVolumeDb = new BluOSClient.SPlusIntegerDelegate( ONUPDATEDEVICEVOLUMEDB ) ; 
                G_BLUOS . UpdateDeviceVolumeFixed = new BluOSClient.SPlusIntegerDelegate( ONUPDATEDEVICEVOLUMEFIXED ) ; 
                G_BLUOS . UpdateDeviceMute = new BluOSClient.SPlusIntegerDelegate( ONUPDATEDEVICEMUTE ) ; 
                
                // Repeat, shuffle, position and length are all integer callbacks; their handlers
                // depend on the code values documented on each method.
                G_BLUOS . UpdateDeviceRepeat = new BluOSClient.SPlusIntegerDelegate( ONUPDATEDEVICEREPEAT ) ; 
                G_BLUOS . UpdateDeviceShuffle = new BluOSClient.SPlusIntegerDelegate( ONUPDATEDEVICESHUFFLE ) ; 
                G_BLUOS . UpdateDevicePosition = new BluOSClient.SPlusIntegerDelegate( ONUPDATEDEVICEPOSITION ) ; 
                G_BLUOS . UpdateDeviceLength = new BluOSClient.SPlusIntegerDelegate( ONUPDATEDEVICELENGTH ) ; 
                
                // The three text lines and the URL all use string delegates, and all four handlers
                // share the _TMP buffer.
                G_BLUOS . UpdateDeviceLine1 = new BluOSClient.SPlusStringDelegate( ONUPDATEDEVICELINE1 ) ; 
                G_BLUOS . UpdateDeviceLine2 = new BluOSClient.SPlusStringDelegate( ONUPDATEDEVICELINE2 ) ; 
                G_BLUOS . UpdateDeviceLine3 = new BluOSClient.SPlusStringDelegate( ONUPDATEDEVICELINE3 ) ; 
                G_BLUOS . UpdateDeviceUrl = new BluOSClient.SPlusStringDelegate( ONUPDATEDEVICEURL ) ; 
                
                // Initialise receives the parameters in this order: CRPC port, adapter, name or
                // address, zone, language. It runs after all delegate assignments, so no callback
                // slot is still empty when the client starts reporting.
                G_BLUOS . Initialise (CRPCPORT  .Value, (ushort)( ADAPTER  .Value ), NAMEORIP .ToSimplSharpString ( ), (ushort)( ZONE  .Value ), LANGUAGE .ToSimplSharpString ( ) ) ; 
                
                
                
                // ---- MAIN CODE BLOCK END ---- 
                }
                
            catch ( Exception __e__ ) { ObjectCatchHandler ( __e__ ) ; }
            finally { ObjectFinallyHandler ( ) ; }
            // Returns the object it was given once the catch and finally handlers have run.
            return __obj__;
            }
            
        /// <summary>
        /// Creates every signal with its index constant and adds it to the matching list under that
        /// same key, then binds the input handlers, and finally attaches NVRAM. Handlers are bound
        /// only after every signal exists, since a handler may read outputs such as IS_PLAYING_FB.
        /// </summary>
        public override void LogosSplusInitialize()
        {
            _SplusNVRAM = new SplusNVRAM( this );
            
            // _TMP is created before any signal, at 255 characters, for the now-playing callbacks.
            _TMP = new CrestronString( Params.DEFAULT_STRING_ENCODING, 255, this );
            DEBUG = new DigitalInput( DEBUG__DigitalInput__, this );
            m_DigitalInputList.Add( DEBUG__DigitalInput__, DEBUG );
            
            PLAY = new DigitalInput( PLAY__DigitalInput__, this );
            m_DigitalInputList.Add( PLAY__DigitalInput__, PLAY );
            
            PAUSE = new DigitalInput( PAUSE__DigitalInput__, this );
            m_DigitalInputList.Add( PAUSE__DigitalInput__, PAUSE );
            
            PLAYPAUSE = new DigitalInput( PLAYPAUSE__DigitalInput__, this );
            m_DigitalInputList.Add( PLAYPAUSE__DigitalInput__, PLAYPAUSE );
            
            SKIP_BACK = new DigitalInput( SKIP_BACK__DigitalInput__, this );
            m_DigitalInputList.Add( SKIP_BACK__DigitalInput__, SKIP_BACK );
            
            SKIP_FWD = new DigitalInput( SKIP_FWD__DigitalInput__, this );
            m_DigitalInputList.Add( SKIP_FWD__DigitalInput__, SKIP_FWD );
            
            MUTE_ON = new DigitalInput( MUTE_ON__DigitalInput__, this );
            m_DigitalInputList.Add( MUTE_ON__DigitalInput__, MUTE_ON );
            
            MUTE_OFF = new DigitalInput( MUTE_OFF__DigitalInput__, this );
            m_DigitalInputList.Add( MUTE_OFF__DigitalInput__, MUTE_OFF );
            
            REPEAT_ALL = new DigitalInput( REPEAT_ALL__DigitalInput__, this );
            m_DigitalInputList.Add( REPEAT_ALL__DigitalInput__, REPEAT_ALL );
            
            REPEAT_TRACK = new DigitalInput( REPEAT_TRACK__DigitalInput__, this );
            m_DigitalInputList.Add( REPEAT_TRACK__DigitalInput__, REPEAT_TRACK );
            
            REPEAT_OFF = new DigitalInput( REPEAT_OFF__DigitalInput__, this );
            m_DigitalInputList.Add( REPEAT_OFF__DigitalInput__, REPEAT_OFF );
            
            SHUFFLE_ON = new DigitalInput( SHUFFLE_ON__DigitalInput__, this );
            m_DigitalInputList.Add( SHUFFLE_ON__DigitalInput__, SHUFFLE_ON );
            
            SHUFFLE_OFF = new DigitalInput( SHUFFLE_OFF__DigitalInput__, this );
            m_DigitalInputList.Add( SHUFFLE_OFF__DigitalInput__, SHUFFLE_OFF );
            
            // Feedback outputs are registered only here; all writes to them come from FunctionMain
            // and the client callbacks.
            IS_OFFLINE_FB = new DigitalOutput( IS_OFFLINE_FB__DigitalOutput__, this );
            m_DigitalOutputList.Add( IS_OFFLINE_FB__DigitalOutput__, IS_OFFLINE_FB );
            
            IS_PLAYING_FB = new DigitalOutput( IS_PLAYING_FB__DigitalOutput__, this );
            m_DigitalOutputList.Add( IS_PLAYING_FB__DigitalOutput__, IS_PLAYING_FB );
            
            IS_PAUSED_FB = new DigitalOutput( IS_PAUSED_FB__DigitalOutput__, this );
            m_DigitalOutputList.Add( IS_PAUSED_FB__DigitalOutput__, IS_PAUSED_FB );
            
            IS_STOPPED_FB = new DigitalOutput( IS_STOPPED_FB__DigitalOutput__, this );
            m_DigitalOutputList.Add( IS_STOPPED_FB__DigitalOutput__, IS_STOPPED_FB );
            
            IS_STREAMING_FB = new DigitalOutput( IS_STREAMING_FB__DigitalOutput__, this );
            m_DigitalOutputList.Add( IS_STREAMING_FB__DigitalOutput__, IS_STREAMING_FB );
            
            IS_CONNECTING_FB = new DigitalOutput( IS_CONNECTING_FB__DigitalOutput__, this );
            m_DigitalOutputList.Add( IS_CONNECTING_FB__DigitalOutput__, IS_CONNECTING_FB );
            
            VOLUME_IS_FIXED_FB = new DigitalOutput( VOLUME_IS_FIXED_FB__DigitalOutput__, this );
            m_DigitalOutputList.Add( VOLUME_IS_FIXED_FB__DigitalOutput__, VOLUME_IS_FIXED_FB );
            
            MUTE_ON_FB = new DigitalOutput( MUTE_ON_FB__DigitalOutput__, this );
            m_DigitalOutputList.Add( MUTE_ON_FB__DigitalOutput__, MUTE_ON_FB );
            
            MUTE_OFF_FB = new DigitalOutput( MUTE_OFF_FB__DigitalOutput__, this );
            m_DigitalOutputList.Add( MUTE_OFF_FB__DigitalOutput__, MUTE_OFF_FB );
            
            REPEAT_ALL_FB = new DigitalOutput( REPEAT_ALL_FB__DigitalOutput__, this );
            m_DigitalOutputList.Add( REPEAT_ALL_FB__DigitalOutput__, REPEAT_ALL_FB );
            
            REPEAT_TRACK_FB = new DigitalOutput( REPEAT_TRACK_FB__DigitalOutput__, this );
            m_DigitalOutputList.Add( REPEAT_TRACK_FB__DigitalOutput__, REPEAT_TRACK_FB );
            
            REPEAT_OFF_FB = new DigitalOutput( REPEAT_OFF_FB__DigitalOutput__, this );
            m_DigitalOutputList.Add( REPEAT_OFF_FB__DigitalOutput__, REPEAT_OFF_FB );
            
            SHUFFLE_ON_FB = new DigitalOutput( SHUFFLE_ON_FB__DigitalOutput__, this );
            m_DigitalOutputList.Add( SHUFFLE_ON_FB__DigitalOutput__, SHUFFLE_ON_FB );
            
            SHUFFLE_OFF_FB = new DigitalOutput( SHUFFLE_OFF_FB__DigitalOutput__, this );
            m_DigitalOutputList.Add( SHUFFLE_OFF_FB__DigitalOutput__, SHUFFLE_OFF_FB );
            
            // The two analog inputs use indices 0 and 1 of the shared analog and serial input
            // sequence.
            VOLUME__POUND__ = new AnalogInput( VOLUME__POUND____AnalogSerialInput__, this );
            m_AnalogInputList.Add( VOLUME__POUND____AnalogSerialInput__, VOLUME__POUND__ );
            
            RECALL_PRESET__POUND__ = new AnalogInput( RECALL_PRESET__POUND____AnalogSerialInput__, this );
            m_AnalogInputList.Add( RECALL_PRESET__POUND____AnalogSerialInput__, RECALL_PRESET__POUND__ );
            
            VOLUME_FB__POUND__ = new AnalogOutput( VOLUME_FB__POUND____AnalogSerialOutput__, this );
            m_AnalogOutputList.Add( VOLUME_FB__POUND____AnalogSerialOutput__, VOLUME_FB__POUND__ );
            
            VOLUME_DB_FB__POUND__ = new AnalogOutput( VOLUME_DB_FB__POUND____AnalogSerialOutput__, this );
            m_AnalogOutputList.Add( VOLUME_DB_FB__POUND____AnalogSerialOutput__, VOLUME_DB_FB__POUND__ );
            
            CURRENT_SECS_FB__POUND__ = new AnalogOutput( CURRENT_SECS_FB__POUND____AnalogSerialOutput__, this );
            m_AnalogOutputList.Add( CURRENT_SECS_FB__POUND____AnalogSerialOutput__, CURRENT_SECS_FB__POUND__ );
            
            TOTAL_SECS_FB__POUND__ = new AnalogOutput( TOTAL_SECS_FB__POUND____AnalogSerialOutput__, this );
            m_AnalogOutputList.Add( TOTAL_SECS_FB__POUND____AnalogSerialOutput__, TOTAL_SECS_FB__POUND__ );
            
            // The language input is limited to 4 characters, so longer codes do not fit its
            // buffer; CRPC_TO_DEVICE below gets 255.
            LANGUAGE_CODE__DOLLAR__ = new StringInput( LANGUAGE_CODE__DOLLAR____AnalogSerialInput__, 4, this );
            m_StringInputList.Add( LANGUAGE_CODE__DOLLAR____AnalogSerialInput__, LANGUAGE_CODE__DOLLAR__ );
            
            // The CRPC input buffer is 255 characters, the same size as the local buffer that
            // CRPCMESSAGEOUTCALLBACK uses for replies.
            CRPC_TO_DEVICE__DOLLAR__ = new StringInput( CRPC_TO_DEVICE__DOLLAR____AnalogSerialInput__, 255, this );
            m_StringInputList.Add( CRPC_TO_DEVICE__DOLLAR____AnalogSerialInput__, CRPC_TO_DEVICE__DOLLAR__ );
            
            PLAYER_NAME__DOLLAR__ = new StringOutput( PLAYER_NAME__DOLLAR____AnalogSerialOutput__, this );
            m_StringOutputList.Add( PLAYER_NAME__DOLLAR____AnalogSerialOutput__, PLAYER_NAME__DOLLAR__ );
            
            PLAYER_ICON_URL__DOLLAR__ = new StringOutput( PLAYER_ICON_URL__DOLLAR____AnalogSerialOutput__, this );
            m_StringOutputList.Add( PLAYER_ICON_URL__DOLLAR____AnalogSerialOutput__, PLAYER_ICON_URL__DOLLAR__ );
            
            NOW_PLAYING_LINE1__DOLLAR__ = new StringOutput( NOW_PLAYING_LINE1__DOLLAR____AnalogSerialOutput__, this );
            m_StringOutputList.Add( NOW_PLAYING_LINE1__DOLLAR____AnalogSerialOutput__, NOW_PLAYING_LINE1__DOLLAR__ );
            
            NOW_PLAYING_LINE2__DOLLAR__ = new StringOutput( NOW_PLAYING_LINE2__DOLLAR____AnalogSerialOutput__, this );
            m_StringOutputList.Add( NOW_PLAYING_LINE2__DOLLAR____AnalogSerialOutput__, NOW_PLAYING_LINE2__DOLLAR__ );
            
            NOW_PLAYING_LINE3__DOLLAR__ = new StringOutput( NOW_PLAYING_LINE3__DOLLAR____AnalogSerialOutput__, this );
            m_StringOutputList.Add( NOW_PLAYING_LINE3__DOLLAR____AnalogSerialOutput__, NOW_PLAYING_LINE3__DOLLAR__ );
            
            NOW_PLAYING_URL__DOLLAR__ = new StringOutput( NOW_PLAYING_URL__DOLLAR____AnalogSerialOutput__, this );
            m_StringOutputList.Add( NOW_PLAYING_URL__DOLLAR____AnalogSerialOutput__, NOW_PLAYING_URL__DOLLAR__ );
            
            CRPC_FROM_DEVICE__DOLLAR__ = new StringOutput( CRPC_FROM_DEVICE__DOLLAR____AnalogSerialOutput__, this );
            m_StringOutputList.Add( CRPC_FROM_DEVICE__DOLLAR____AnalogSerialOutput__, CRPC_FROM_DEVICE__DOLLAR__ );
            
            // Parameters are registered here but read only in FunctionMain, where they become the
            // arguments of Initialise.
            ZONE = new UShortParameter( ZONE__Parameter__, this );
            m_ParameterList.Add( ZONE__Parameter__, ZONE );
            
            CRPCPORT = new UShortParameter( CRPCPORT__Parameter__, this );
            m_ParameterList.Add( CRPCPORT__Parameter__, CRPCPORT );
            
            ADAPTER = new UShortParameter( ADAPTER__Parameter__, this );
            m_ParameterList.Add( ADAPTER__Parameter__, ADAPTER );
            
            NAMEORIP = new StringParameter( NAMEORIP__Parameter__, this );
            m_ParameterList.Add( NAMEORIP__Parameter__, NAMEORIP );
            
            LANGUAGE = new StringParameter( LANGUAGE__Parameter__, this );
            m_ParameterList.Add( LANGUAGE__Parameter__, LANGUAGE );
            
            
            // Every digital input is bound on its push edge only, except DEBUG, which also has a
            // release handler. Analog and string inputs are bound to their change events, so they
            // act each time their value changes.
            DEBUG.OnDigitalPush.Add( new InputChangeHandlerWrapper( DEBUG_OnPush_0, false ) );
            DEBUG.OnDigitalRelease.Add( new InputChangeHandlerWrapper( DEBUG_OnRelease_1, false ) );
            
            PLAY.OnDigitalPush.Add( new InputChangeHandlerWrapper( PLAY_OnPush_2, false ) );
            
            PAUSE.OnDigitalPush.Add( new InputChangeHandlerWrapper( PAUSE_OnPush_3, false ) );
            
            PLAYPAUSE.OnDigitalPush.Add( new InputChangeHandlerWrapper( PLAYPAUSE_OnPush_4, false ) );
            
            SKIP_BACK.OnDigitalPush.Add( new InputChangeHandlerWrapper( SKIP_BACK_OnPush_5, false ) );
            
            SKIP_FWD.OnDigitalPush.Add( new InputChangeHandlerWrapper( SKIP_FWD_OnPush_6, false ) );
            
            MUTE_ON.OnDigitalPush.Add( new InputChangeHandlerWrapper( MUTE_ON_OnPush_7, false ) );
            
            MUTE_OFF.OnDigitalPush.Add( new InputChangeHandlerWrapper( MUTE_OFF_OnPush_8, false ) );
            
            REPEAT_ALL.OnDigitalPush.Add( new InputChangeHandlerWrapper( REPEAT_ALL_OnPush_9, false ) );
            
            REPEAT_TRACK.OnDigitalPush.Add( new InputChangeHandlerWrapper( REPEAT_TRACK_OnPush_10, false ) );
            
            REPEAT_OFF.OnDigitalPush.Add( new InputChangeHandlerWrapper( REPEAT_OFF_OnPush_11, false ) );
            
            SHUFFLE_ON.OnDigitalPush.Add( new InputChangeHandlerWrapper( SHUFFLE_ON_OnPush_12, false ) );
            
            SHUFFLE_OFF.OnDigitalPush.Add( new InputChangeHandlerWrapper( SHUFFLE_OFF_OnPush_13, false ) );
            
            VOLUME__POUND__.OnAnalogChange.Add( new InputChangeHandlerWrapper( VOLUME__POUND___OnChange_14, false ) );
            
            RECALL_PRESET__POUND__.OnAnalogChange.Add( new InputChangeHandlerWrapper( RECALL_PRESET__POUND___OnChange_15, false ) );
            
            CRPC_TO_DEVICE__DOLLAR__.OnSerialChange.Add( new InputChangeHandlerWrapper( CRPC_TO_DEVICE__DOLLAR___OnChange_16, false ) );
            
            LANGUAGE_CODE__DOLLAR__.OnSerialChange.Add( new InputChangeHandlerWrapper( LANGUAGE_CODE__DOLLAR___OnChange_17, false ) );
            
            // The custom attribute list is filled from the field-less NVRAM structure before it is
            // attached below.
            _SplusNVRAM.PopulateCustomAttributeList( true );
            
            // From here on, NVRAM refers to the same object as _SplusNVRAM.
            NVRAM = _SplusNVRAM;
            
        }
        
        /// <summary>
        /// Creates the only BluOSClient. FunctionMain and every handler use G_BLUOS, so they depend
        /// on this having run before them.
        /// </summary>
        public override void LogosSimplSharpInitialize()
        {
             G_BLUOS  = new BluOSClient();
            
        }
        
        
        /// <summary>
        /// Passes the instance name, reference ID and encoding to SplusObject; all signal and
        /// client setup happens in the two initialise methods and FunctionMain, not here.
        /// </summary>
        public UserModuleClass_BLUOS_MEDIA_PLAYER_V1_0_1 ( string InstanceName, string ReferenceID, CrestronStringEncoding nEncodingType ) : base( InstanceName, ReferenceID, nEncodingType ) {}
        
 /// <summary>
 /// Returns int rather than bool, so the result fits integer-style tests such as
 /// Functions.TestForTrue.
 /// </summary>
 public int IsNull(object obj)
{
    // change the behaviour of "null"
    // in SIMPL+ to mean uninitialized
    return (obj == null ? 1 : 0);
} 
 	
        
    }
    
    
}
