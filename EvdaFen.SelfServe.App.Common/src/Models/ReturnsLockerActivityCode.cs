namespace EvdaFen.SelfServe.App.Common.Models
{
	/// <summary>
	/// The Full case can trigger more than once while the app looks for a replacement door.
	/// </summary>
	public enum ReturnsLockerActivityCode
	{
		Accepted,                    // OK	        Back in place	                         All clear. System applkes a signature.
		TooSmall,                    // To small     Back in place. Light flashing	         Door that was opened is to small. 
		Full,						// Full	        Back open flashing                       Door opened is full and is checking for replacement door. Might flash twice (2 times) as the logic evaluates: 
									//								                             This Door is Full AND there are still suitable doors AND there are larger suitable doors 
									//								                             => Tell Engineer to choose larger door
									//								                             This Door is Full AND there are still suitable doors AND NO larger suitable doors 
									//								                             => Suitable door was ALREADY targeted so we DON'T know this custom state should be anything different 
									//								                             => Tell Engineer can open '{0}' Door(s) 
																	 
		BrokenOrDirty,              // Flash        Back in place	                        Opened door is broken or dirty
		Cancelled,					// Door is already open	                                Trying to continue flow, but another door is already open
		Leaked						// Door could not be used: no longer available for the operation, so it is not offered again
	}
}
