/*
 * Base for groups of developer-mode toggles that share one category. The toggles are read from the
 * store once and cached. Derived properties pass their own name through CallerMemberName, so each
 * property reads and writes the stored toggle with that name. Writes go to the store and reload
 * the cache when the store reports a change. Reads of a toggle that was never stored return false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using EvdaFen.SelfServe.App.Common.Data;
using EvdaFen.SelfServe.App.Common.Enums;

namespace EvdaFen.SelfServe.App.Common.Services.DevModeControlToggleData
{
    public abstract class DevModeControlToggleBase
    {
        /// <summary>
        /// This stays null until the first read of DevModeControlToggles. After that it is replaced
        /// only by a forced reload.
        /// </summary>
        private IList<DevModeControlToggle> _devModeControlToggles;

        protected readonly IDevModeControlToggleStore DevModeControlToggleStore;
        protected readonly DevModeControlToggleCategory Category;
        
        protected IList<DevModeControlToggle> DevModeControlToggles => CheckForToggles();

        public DevModeControlToggleBase( IDevModeControlToggleStore devModeControlToggleStore, DevModeControlToggleCategory category )
        {
            DevModeControlToggleStore = devModeControlToggleStore;
            Category = category;
            _devModeControlToggles = null;
        }
        
        protected int UpdateToggle( bool value, [CallerMemberName] string name = "" )
        {
            if ( name == null ) throw new ArgumentNullException( nameof( name ) );
            if ( string.IsNullOrWhiteSpace( name ) ) throw new ArgumentException( "Name must not be empty or white space", nameof( name ) );
            
            var toggle = DevModeControlToggles.FirstOrDefault( x => x.Name == name );
            // A toggle not yet in the cache is created here with this instance's category. It
            // joins the cache only through the reload after a successful store.
            if ( toggle == null ) toggle = new DevModeControlToggle { Name = name, Category = Category };
            // An existing toggle is changed in place inside the cached list. If the store then
            // returns 0, the cache still shows the new value even though the store was not
            // updated.
            toggle.Value = value;

            var result = DevModeControlToggleStore.Store( toggle );
            
            // A result above 0 counts as success and reloads the whole category, so the cache
            // picks up new toggles and any ids the store assigned.
            if ( result > 0 ) CheckForToggles( true  );

            return result;
        }
        
        /// <summary>
        /// Unlike UpdateToggle, this does not reject an empty name; an empty or unknown name simply
        /// finds no toggle and returns false.
        /// </summary>
        protected virtual bool GetValue( [CallerMemberName] string name = "" )
        {
            if ( name == null ) throw new ArgumentNullException( nameof( name ) );
            
            var toggle = DevModeControlToggles.FirstOrDefault( x => x.Name == name );
            return toggle != null && toggle.Value;
        }
        
        private IList<DevModeControlToggle> CheckForToggles( bool forced = false )
        {
            if ( _devModeControlToggles == null || forced ) _devModeControlToggles = DevModeControlToggleStore.GetToggles( Category );
            return _devModeControlToggles;
        }
    }
}
