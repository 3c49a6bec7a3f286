namespace MXreport.Scheduler.Forms {
	interface IEditorForm <T> {
		/// <summary>
		/// SetToUI and GetFromUI should mirror each other so a round trip keeps the values.
		/// </summary>
		void		SetToUI (T o);			// Set current value of 'o' to UI setting.
		void		GetFromUI (T o);		// Get value of UI settings to 'o'
		void		Cleanup();				// Perform clean-up tasks.
	}
}
