/*
 * Holds an optional date and time and shows it as text in a string element. The text is empty for
 * null and comes from Format otherwise. A click opens a date picker. Confirming the date keeps the
 * existing time of day, or the current time if there is none, and then opens a 24-hour time
 * picker. The _isCancelled flag is shared by both dialogs: each Edit method clears it, a Back key
 * press on either dialog sets it, and the set callbacks ignore their result while it is set.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Text.Format;
using Android.Text.Method;
using Android.Views;
using Android.Widget;

using DateTime = System.DateTime;



namespace Brimeto.OBVANEX.Dialog.Droid
{
	public class DateTimeElement : StringElement
	{
        public EventHandler DateChanged;
        public EventHandler DateClick;
        private DateTime? _dateTimeValue;

		private bool _isCancelled;

		public DateTimeElement(string caption, DateTime? dateTime) : 
			base(caption, InputTypes.None)
		{
            Selectable = true;
			DateTimeValue = dateTime;
		}

		public override object Value
		{
            get
            {
                return DateTimeValue;
            }
            set
            {
                DateTime? dateTime;
                if (value != null)
                {
                    // Unboxing cast: a non-null value that is not a DateTime throws
                    // InvalidCastException.
                    dateTime = (DateTime)value;
                }
                else
                {
                    dateTime = null;
                }
                DateTimeValue = dateTime;
            }
		}

        public DateTime? DateTimeValue
        {
            get { return _dateTimeValue; }
            set
            {
                _dateTimeValue = value;

                // Null clears the displayed text instead of formatting.
                if (!_dateTimeValue.HasValue)
                {
                    StringValue = string.Empty;
                    return;
                }

                // StringValue is only reassigned when the formatted text differs, so setting the
                // same value again leaves it untouched.
                if (Format(_dateTimeValue.Value) != StringValue)
                {
                    StringValue = Format(_dateTimeValue.Value);
                }
            }
        }

		public virtual string Format(DateTime dateTime)
		{
            // Gives a two-digit day, the full month name, a four-digit year, then " - " and the
            // current culture's short time.
            return dateTime.ToString("dd MMMM yyyy") + " - " + dateTime.ToShortTimeString();
		}

		public override void OnViewClicked()
		{
			EditDate();
		}

		private void OnDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
		{
			// A Back press on the picker sets this flag, and then the picked date is discarded.
			if(_isCancelled)
			{
				return;
			}

            int hour = 0;
            int min = 0;
            int sec = 0;

            // Only the date comes from the picker; hour, minute and second are kept from the
            // existing value, or taken from the current time when there is none.
            if (DateTimeValue.HasValue)
            {
                hour = DateTimeValue.Value.Hour;
                min = DateTimeValue.Value.Minute;
                sec = DateTimeValue.Value.Second;
            }
            else
            {
                hour = DateTime.Now.Hour;
                min = DateTime.Now.Minute;
                sec = DateTime.Now.Second;
            }

            DateTimeValue = new DateTime(e.Date.Year, e.Date.Month, e.Date.Day, hour, min, sec);

			// Kick off an edit time too.
			EditTime();
		}

		private void OnTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
		{
			if(_isCancelled)
			{
				return;
			}


			int year = 0;
			int month = 0;
			int day = 0;

			// Relies on DateTimeValue already holding a date, as it does when reached through
			// OnDateSet; otherwise year, month and day stay 0, which DateTime rejects.
			if(DateTimeValue.HasValue)
			{
				year = DateTimeValue.Value.Year;
				month = DateTimeValue.Value.Month;
				day = DateTimeValue.Value.Day;
			}

			// Seconds are reset to 0 because the time picker only returns hour and minute.
			DateTimeValue = new DateTime(year, month, day, e.HourOfDay, e.Minute, 0);
		}

        public void EditDate ()
        {
            // Each new edit starts uncancelled, so a Back press from an earlier dialog does not
            // block this one.
            _isCancelled = false;

            if (_context == null)
            {
                Android.Util.Log.Warn("DateTimeElement", "No Context for Edit");
                return;
            }

            DateTime dateValue = DateTimeValue ?? DateTime.Now;

            // Android date pickers use zero-based months, so January is passed as 0.
            DatePickerDialog picker = new DatePickerDialog(_context, new EventHandler<DatePickerDialog.DateSetEventArgs>(OnDateSet), dateValue.Year, dateValue.Month - 1, dateValue.Day);
            picker.KeyPress += new EventHandler<Android.Content.DialogKeyEventArgs>(OnKeyPress);
            picker.Show();
        }

        public void EditTime()
        {
            _isCancelled = false;

            if (_context == null)
            {
                Android.Util.Log.Warn("DateTimeElement", "No Context for Edit");
                return;
            }

            DateTime dateValue = DateTimeValue ?? DateTime.Now;

            // The final true asks for a 24-hour clock view.
            TimePickerDialog picker = new TimePickerDialog(_context, new EventHandler<TimePickerDialog.TimeSetEventArgs>(OnTimeSet), dateValue.Hour, dateValue.Minute, true);
            picker.KeyPress += new EventHandler<DialogKeyEventArgs>(OnKeyPress);
            picker.Show();
        }

        /// <summary>
        /// Any key other than Back clears the flag again.
        /// </summary>
        private void OnKeyPress(object sender, DialogKeyEventArgs e)
        {
            if (e.KeyCode == Keycode.Back)
                _isCancelled = true;
            else
                _isCancelled = false;
            // Leaving the event unhandled lets the dialog still act on the key, so Back still
            // closes it.
            e.Handled = false;
        }

    }
}
