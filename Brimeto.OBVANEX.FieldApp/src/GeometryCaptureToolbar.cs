/*
 * Drives the geometry-capture toolbar of an activity from the shared geometry collector. Create
 * looks up the buttons and panels in the activity's layout, so it must run after that layout is
 * set. It then shows only the buttons that fit the collector's geometry type and hooks each button
 * to a collector action. The collector's StateChanged and InfoChanged events redraw the info
 * panel. A repeating 500 ms timer makes error text blink while the info panel is shown. Destroy
 * unhooks those events and stops the timer, so it should pair with each Create.
 */
using System;
using Android.App;
using Android.Views;
using Android.Widget;
using Brimeto.MGISSDK.Geometries;
using Brimeto.OBVANEX.FieldApp.Common;


namespace Brimeto.OBVANEX.FieldApp
{
    class GeometryCaptureToolbar
    {
        /// <summary>
        /// The activity whose layout holds every view this toolbar looks up.
        /// </summary>
        private Activity _activity;
        private GeometryCollector _geometryCollector;

        private ImageButton _collectPointButton;
        private ImageButton _startTrackButton;
        private ImageButton _collectLineVertexButton;
        private ImageButton _collectAreaVertexButton;
        private ImageButton _digitizePointButton;
        private ImageButton _digitizeLineButton;
        private ImageButton _digitizeAreaButton;

        private LinearLayout _buttonPanel;
        private LinearLayout _infoPanel;
        private TextView _infoTextView;
        private ImageButton _endStateButton;
        private View _endStateButtonSpacer;

        /// <summary>
        /// Copy of the collector's error flag from the last panel update, so the timer can check it
        /// without asking the collector.
        /// </summary>
        private bool _infoTextIsError;
        private TimerTask _timerTask;
        /// <summary>
        /// Blink phase: true while the error text is showing and false while it is blanked.
        /// </summary>
        private bool _infoTextVisible;

        public GeometryCaptureToolbar(Activity activity)
        {
            _activity = activity;
            _geometryCollector = ApplicationController.Instance.GeometryCollector;
        }

        public void Create()
        {
            InitializeToolbarButtons();
            InitializeInfoPanel();
            UpdateInfoPanel();
            _geometryCollector.StateChanged += geometryCollector_StateChanged;
            _geometryCollector.InfoChanged += geometryCollector_InfoChanged;
            // A 500 ms period toggles the text on every tick, so one full on-off blink takes 1
            // second.
            _timerTask = TimerTask.CreateRepeatingTimerTask(500, OnFlashTimer);
            _timerTask.Start();
        }

        public void Destroy()
        {
            _geometryCollector.StateChanged -= geometryCollector_StateChanged;
            _geometryCollector.InfoChanged -= geometryCollector_InfoChanged;
            _timerTask.Stop();
        }

        private void InitializeToolbarButtons()
        {
            _collectPointButton = GetImageButton(Resource.Id.CollectPointButton, collectPoint_Click);
            _startTrackButton = GetImageButton(Resource.Id.StartTrackButton, startTrack_Click);
            _collectLineVertexButton = GetImageButton(Resource.Id.CollectLineVertexButton, collectVertex_Click);
            _collectAreaVertexButton = GetImageButton(Resource.Id.CollectAreaVertexButton, collectVertex_Click);
            _digitizePointButton = GetImageButton(Resource.Id.DigitizePointButton, digitize_Click);
            _digitizeLineButton = GetImageButton(Resource.Id.DigitizeLineButton, digitize_Click);
            _digitizeAreaButton = GetImageButton(Resource.Id.DigitizeAreaButton, digitize_Click);

            // Hides every capture button first, so that only the switch below decides which ones
            // appear. A geometry type without a case leaves them all hidden.
            _collectPointButton.Visibility = ViewStates.Gone;
            _startTrackButton.Visibility = ViewStates.Gone;
            _collectLineVertexButton.Visibility = ViewStates.Gone;
            _collectAreaVertexButton.Visibility = ViewStates.Gone;
            _digitizePointButton.Visibility = ViewStates.Gone;
            _digitizeLineButton.Visibility = ViewStates.Gone;
            _digitizeAreaButton.Visibility = ViewStates.Gone;

            switch (_geometryCollector.GeometryType)
            {
                case GeometryType.Point:
                    _collectPointButton.Visibility = ViewStates.Visible;
                    _digitizePointButton.Visibility = ViewStates.Visible;
                    break;

                case GeometryType.Line:
                    // Line and polygon capture share the start-track button. They differ only in
                    // their vertex and digitize buttons.
                    _startTrackButton.Visibility = ViewStates.Visible;
                    _collectLineVertexButton.Visibility = ViewStates.Visible;
                    _digitizeLineButton.Visibility = ViewStates.Visible;
                    break;

                case GeometryType.Polygon:
                    _startTrackButton.Visibility = ViewStates.Visible;
                    _collectAreaVertexButton.Visibility = ViewStates.Visible;
                    _digitizeAreaButton.Visibility = ViewStates.Visible;
                    break;
            }
        }

        private void InitializeInfoPanel()
        {
            _buttonPanel = _activity.FindViewById<LinearLayout>(Resource.Id.ButtonPanel);
            _infoPanel = _activity.FindViewById<LinearLayout>(Resource.Id.InfoPanel);
            _infoTextView = _activity.FindViewById<TextView>(Resource.Id.InfoTextView);
            _endStateButtonSpacer = _activity.FindViewById<View>(Resource.Id.EndStateButtonSpacer);
            // GetImageButton also hooks the click handler, so this button is wired to EndState as
            // soon as it is found.
            _endStateButton = GetImageButton(Resource.Id.EndStateButton, endState_Click);
        }

        /// <summary>
        /// Rebuilds the panel from the collector's current text, error flag and state. Each call
        /// resets the displayed text, which also brings back text the blink timer may have blanked.
        /// </summary>
        private void UpdateInfoPanel()
        {
            GeometryCaptureState state = _geometryCollector.State;

            _infoTextView.Text = _geometryCollector.InfoText;
            _infoTextIsError = _geometryCollector.InfoTextIsError;

            if(_infoTextIsError)
            {
                // The background turns red for an error and black otherwise, and it is set again
                // on every update.
                _infoPanel.SetBackgroundColor(_activity.Resources.GetColor(Resource.Color.RedButton));
            }
            else
            {
                _infoPanel.SetBackgroundColor(_activity.Resources.GetColor(Resource.Color.BlackButton));
            }

            // The info panel replaces the button panel whenever there is text or a capture is in
            // progress. For example, empty text with state None shows the buttons, while empty
            // text with state Digitized shows the info panel.
            bool showInfoPanel = !string.IsNullOrEmpty(_infoTextView.Text) || state != GeometryCaptureState.None;

            _infoPanel.Visibility = showInfoPanel ? ViewStates.Visible : ViewStates.Gone;
            _buttonPanel.Visibility = showInfoPanel ? ViewStates.Gone : ViewStates.Visible;

            if(state == GeometryCaptureState.None)
            {
                _endStateButton.Visibility = ViewStates.Gone;
                _endStateButtonSpacer.Visibility = ViewStates.Gone;
            }
            else
            {
                _endStateButton.Visibility = ViewStates.Visible;
                _endStateButtonSpacer.Visibility = ViewStates.Visible;

                // Only Digitized and Collected set an image. Any other non-None state keeps
                // whatever image the button last had.
                if (state == GeometryCaptureState.Digitized)
                {
                    _endStateButton.SetImageResource(Resource.Drawable.camera1x_red);
                }
                else if (state == GeometryCaptureState.Collected)
                {
                    _endStateButton.SetImageResource(Resource.Drawable.trackingoff1x_red);
                }
            }
        }

        /// <summary>
        /// Looks up the button in the activity's layout and attaches the handler. Each call adds
        /// one more subscription, so calling Create twice would fire handlers twice.
        /// </summary>
        private ImageButton GetImageButton(int id, EventHandler eventHandler)
        {
            ImageButton imageButton = _activity.FindViewById<ImageButton>(id);
            imageButton.Click += eventHandler;
            return imageButton;
        }

        private void startTrack_Click(object sender, EventArgs e)
        {
            _geometryCollector.StartTrack();
        }

        private void collectPoint_Click(object sender, EventArgs e)
        {
            _geometryCollector.CollectPoint();
        }

        private void digitize_Click(object sender, EventArgs e)
        {
            _geometryCollector.StartDigitizing();
        }

        /// <summary>
        /// Serves both the line and area vertex buttons. The handler does not check which one was
        /// pressed.
        /// </summary>
        private void collectVertex_Click(object sender, EventArgs e)
        {
            _geometryCollector.CollectVertex();
        }

        private void endState_Click(object sender, EventArgs e)
        {
            _geometryCollector.EndState();
        }

        private void geometryCollector_StateChanged(object sender, EventArgs e)
        {
            UpdateInfoPanel();
        }

        private void geometryCollector_InfoChanged(object sender, EventArgs e)
        {
            UpdateInfoPanel();
        }

        void OnFlashTimer()
        {
            // Blinks only for error text on a visible panel. Otherwise the text stays as
            // UpdateInfoPanel last set it.
            if (_infoTextIsError && _infoPanel.Visibility == ViewStates.Visible)
            {
                _infoTextVisible = !_infoTextVisible;
                // Shows the collector's current text rather than a stored copy, so a text change
                // between ticks appears on the next visible phase.
                _infoTextView.Text = _infoTextVisible ? _geometryCollector.InfoText : "";
            }
        }
    }
}
