/*
 * TagManager manages tag objects on top of the base object manager, and adds ways to reach logical
 * children such as array elements, structure elements and dummy proxies. A name of the form
 * "name[index]" is parsed by ParseArrayElement and resolved through its parent array tag. An id
 * the base manager cannot find is looked up in a lock-guarded temporary cache that maps each child
 * id to its parent id; AddToOrSetInTemporaryChildCache fills that cache and DoDetach clears it.
 * Handle loading, copying and replacing try array-element and structure-element paths before
 * falling back to the base class. Creation holds back certain properties until after the object
 * exists, and the class also counts power tags, builds data type selectors and validates display
 * name texts.
 */
namespace Siemens.Welrator.Hmi.Utah.Tag
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Text.RegularExpressions;

	using Siemens.Welrator.Hmi.Utah.Common.Base;
	using Siemens.Welrator.Hmi.Utah.Common.Services;
	using Siemens.Welrator.Hmi.Utah.Communication;
	using Siemens.Welrator.Hmi.Utah.Device;
	using Siemens.Welrator.Hmi.Utah.Project;
	using Siemens.Welrator.Hmi.Utah.Text;
	using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;

	/// <summary>
	/// Manager implementation, containing and creating instances of user tags.
	/// </summary>
	[UtahManager, UtahLocal]
	[Startup(ProjectTargets.HMI, StartupAttribute.StartupOptions.NoCreation|StartupAttribute.StartupOptions.NoDeletion, PermissionCheckerTypeName = "Siemens.Welrator.Hmi.Utah.Common.Services.IStartupCheckService")]
	public class TagManager : HmiObjectManager, IHmiTagManager, IHmiTagManagerInternal, INameServiceSupport, IInternalHmiObjectManager, IInternalContext, IInternalNotify, IInternalDataAccess, IInternalObjectManagerEvents, IInternalTypeInformation, IHmiObjectManagerHierarchyEvents, ITextObjectTextContentCallback, ITextObjectValidateTextCallback
	{
		/// <summary>
		/// Passes TypeResolver.Tag so that the base manager's HmiType is the tag type; later checks
		/// such as HasValidDataType and the child collection lookup compare against it.
		/// </summary>
		public TagManager() : base( TypeResolver.Tag ) {
		}

		/// <summary>
		/// Appends one address reference info, built from the "Address" property descriptor of
		/// HmiType, to whatever the base returns. When the base returns null, a new ArrayList is
		/// created, so the result is never null.
		/// </summary>
		protected override IList DoCreateReferenceInfos( IList list ) {
			list = base.DoCreateReferenceInfos( list );
			if ( list == null ) 
				list = new ArrayList();
			PropertyDescriptor pd = TypeDescriptor.GetProperties( HmiType ) ["Address"];
			list.Add( new AddressReferenceInfo( pd ) );
			return list;
		}


		/// <summary>
		/// This method allows subclasses to provide additional entries to
		/// a folder information. The method is usually overwritten by an
		/// object manager that may contain child objects belonging
		/// to it's own add-ons.
		/// The manager should add its own folder information if the given
		/// folderInfo indicates a device.
		/// </summary>
		/// <param name="folderInfo">A IFolderInfo object.</param>
		public override void AddFolderInformation( IFolderInfo folderInfo ) {
			// Tags
			if ( ( TypeResolver.IsDevice( folderInfo.Id.HmiType ) ) && ( folderInfo.Id.SubId == 0 ) )
				folderInfo.AddFolder ( TypeResolver.Tag, 1, FolderTypes.OtherClasses, "Communication" );
			// The folder a device gets above (tag type, SubId 1, named "Communication") is offered
			// a nested tag folder here with SubId 0 and the default folder name, which builds a
			// two-level chain under each device.
			if ( ( TypeResolver.IsTag( folderInfo.Id.HmiType ) ) && ( folderInfo.Id.SubId == 1 ) )
				folderInfo.AddFolder ( TypeResolver.Tag, 0, FolderTypes.OtherClasses, this.GetDefaultFolderName( null ) );
			// Only the inner tag folder (OtherClasses, SubId 0) lists the tag type itself, so tags
			// appear at the deepest level and not beside the nested folder.
			if ( ( TypeResolver.IsTag( folderInfo.Id.HmiType ) ) && ( folderInfo.Id.FolderType == FolderTypes.OtherClasses ) && ( folderInfo.Id.SubId == 0 ) )
				folderInfo.AddType( TypeResolver.Tag );
		}

		/// <summary>
		/// Adds the tag type and the address, multiplex entry, symbol and tag blob types to the
		/// caller's list and returns that same list. The list must not be null, and entries that
		/// are already present are not checked, so a second call adds duplicates.
		/// </summary>
		public override ArrayList AddForAllAllowedHmiTypes( ArrayList forAllAllowedHmiTypes ) {
			forAllAllowedHmiTypes.Add( TypeResolver.Tag );
			forAllAllowedHmiTypes.Add( TypeResolver.ASAddress );
			forAllAllowedHmiTypes.Add( TypeResolver.MultiplexEntry );
            forAllAllowedHmiTypes.Add(TypeResolver.Symbol);
			forAllAllowedHmiTypes.Add( typeof(HmiTagBlob) );
			return forAllAllowedHmiTypes;
		}

        /// <summary>
        /// Set once the oversize message has been logged, so the log gets a single message per
        /// manager instance rather than one per insert above the limit. DoDetach clears the cache
        /// but does not reset this flag.
        /// </summary>
        private bool tempCacheSizeExceeded = false;
        private const int MaxTempCacheSize = 100000;

        /// <summary>
        /// Maps the id of each logical child (array or structure element) to the id of its parent.
        /// Every access shown locks the dictionary itself.
        /// </summary>
        private IDictionary<Guid, Guid> temporaryChildCache = new Dictionary<Guid, Guid>();
        /// <summary>
        /// Lets InitializeDataAccess touch the data type manager's DataAccess on its first call
        /// only.
        /// </summary>
        private bool firstTime = true;

		/// <summary>
		/// Parses the path, looks up the array tag by its bare name through the base lookup, and
		/// asks that tag for the element. Example: "Motor[3]" gives tagName "Motor" and index 3,
		/// then arrayTag.GetArrayElement(3, returnBase). The method returns null when the path does
		/// not parse, the index is outside 0 to 4999, no tag has that name, or the object found is
		/// not IHmiTagInternal.
		/// </summary>
		IHmiObject GetChildHmiObject( string path, bool returnBase ) {
			IHmiObject result = null;

			// Check for the exact format "<arrayT_Tag>[<index>]"
			string tagName;
			int arrayIndex;
			if( ParseArrayElement( path, out tagName, out arrayIndex ) ) {
				// Check whether an array tag exists
                IHmiTagInternal arrayTag = base.GetHmiObject( tagName, true ) as IHmiTagInternal;
				if( arrayTag != null ) {
					result = arrayTag.GetArrayElement( arrayIndex, returnBase );
				}
			}

			return result;
		}

        /// <summary>
        /// Adds or sets the parent for the given child in the temporary child cache.
        /// The temporary child cache is needed for retrieving children
        /// that are not part of the physical child structure. E.g. array
        /// or structure element tags are logical childs.
        /// </summary>
        /// <param name="child">The child guid.</param>
        /// <param name="parent">The parent guid.</param>
        internal void AddToOrSetInTemporaryChildCache(Guid child, Guid parent)
        {
            // The count is taken inside the lock, so the size check below sees the count right
            // after this insert without holding the lock while logging.
            int size = 0;

            lock(temporaryChildCache) {
                // The indexer overwrites an existing entry instead of throwing as Add would, so
                // registering a child again with a different parent moves it.
                temporaryChildCache[child] = parent;
                size = temporaryChildCache.Count;
            }

            // Report that the cache has an unexpectedly large
            // amount of items. This can be a sign that items
            // are not being removed properly or that it may be
            // used in a way it's not supposed to be, that is
            // the child count is growing too large.
            if(!tempCacheSizeExceeded && size > MaxTempCacheSize) {
                // Written to the log channel only, at error level; the flag set below stops later
                // calls from repeating it.
                ErrorService.AddMessage(
                    this, 
                    OutputChannels.LogOnly,
                    0,
                    MessageLevels.Error,
                    (MultiLanguageString)("TagManager.temporaryChildCache has more than " + MaxTempCacheSize + " items."),
                    null,
                    null );
                tempCacheSizeExceeded = true;
            }
        }

        /// <summary>
        /// Dictionary.Remove does nothing for an id that is not present. Entries stay until removed
        /// here or until DoDetach clears the whole cache.
        /// </summary>
        internal void RemoveFromTemporaryChildCache(Guid child)
        {
            lock(temporaryChildCache) {
                temporaryChildCache.Remove(child);
            }
        }

		/// <summary>
		/// Base detach runs first and the cache is emptied afterwards. From then on, id lookups of
		/// logical children through GetChildHmiObject find nothing until children are registered
		/// again.
		/// </summary>
		protected override void DoDetach() {
			base.DoDetach();

            lock(temporaryChildCache) {				
				temporaryChildCache.Clear();
			}
		}

		/// <summary>
		/// Resolves a logical child by id. The method reads the parent id from the temporary cache,
		/// loads the parent as a base object, opens the parent's child collection of HmiType and
		/// indexes it by the child id, then returns the base object or the instance proxy according
		/// to returnBase. It returns null if the id is unmapped, the parent is missing or not
		/// IHmiBaseInfo, the collection is null, or the child is absent.
		/// </summary>
		IHmiObject GetChildHmiObject( Guid id, bool returnBase ) {
			IHmiObject result = null;
			
			Guid parent;
			bool mapped = false;
			
			// The lock covers only the dictionary read; the parent is loaded outside it, so no
			// object loading happens while the cache is locked.
			lock( temporaryChildCache ) {
				mapped = temporaryChildCache.TryGetValue( id, out parent );
			}
			if( mapped ) {
				// This is an sub object that is directly derived from IHmiTag
				IHmiBaseInfo info = base.GetHmiObject( parent, true ) as IHmiBaseInfo;
				if( info != null ) {
					// The collection is disposed when the using block ends; only the object taken
					// from it is kept.
					using( IHmiObjectCollection collection = info.GetChildCollection( null, HmiType ) ) {
						if( collection != null ) {
							result = collection[id];
							if( result != null )
								result = returnBase ? result.BaseHmiObject : result.InstanceProxy;
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Only paths ending in "]" try the array-element route. If that route yields null (for
		/// example "A[5000]" or an unknown array), the base lookup still runs on the full path, so
		/// an ordinary tag whose name ends in brackets can be found.
		/// </summary>
		public override IHmiObject GetHmiObject( string path, bool returnBase ) {
			if( path != null && path.EndsWith( "]" ) ) {
				// Check for exact <arrayT_Tag>[<index>]
				IHmiObject hmiObject = GetChildHmiObject( path, returnBase );
				if( hmiObject != null )
					return hmiObject;
			}
			return base.GetHmiObject( path, returnBase );
		}

        /// <summary>
        /// The temporary child cache is consulted only when the base finds nothing and
        /// performDBLoad is true. With performDBLoad false, logical children are not found by id,
        /// and loadChildren is not passed on to the fallback.
        /// </summary>
        public override IHmiObject GetHmiObject(Guid id, bool returnBase, bool performDBLoad, bool loadChildren)
        {
            IHmiObject result = base.GetHmiObject( id, returnBase, performDBLoad, loadChildren );

            if( result == null ) {
                if(performDBLoad) {
                    result = GetChildHmiObject(id, returnBase);
                }

            }
			return result;
        }

        /// <summary>
        /// Returns a tree adapter built on this manager, so collections created here use the tree
        /// form together with the given event filter and member selector.
        /// </summary>
        protected override IHmiObjectCollectionAdapter CreateCollectionAdapter( IHmiObjectCollectionEventFilter eventFilter, IHmiObjectMemberSelector memberSelector ) {
			return new HmiObjectCollectionTreeAdapter(this, eventFilter, memberSelector);
		}

		/// <summary>
		/// The data type manager's DataAccess is read and the value discarded, so the only effect
		/// is whatever that getter does. This happens once, on the first call, and only when
		/// DataTypeManager is an HmiObjectManager. The flag is cleared before the read, so a
		/// failing read is not retried.
		/// </summary>
		protected override void InitializeDataAccess() {
			base.InitializeDataAccess();
					
			if( firstTime ) {
				firstTime = false;
                if(DataTypeManager is HmiObjectManager) {
					_ = ((HmiObjectManager)DataTypeManager).DataAccess;
				}
			}
		}

		/// <summary>
		/// After the database load, opens a static collection of every tag, using an
		/// update-hierarchy member filter and event type None, and calls HandleProjectMigrated on
		/// each HmiTag. The collection is disposed afterwards.
		/// </summary>
		protected override void LoadFromDatabaseFinished() {
			base.LoadFromDatabaseFinished();

			// Update hierarchy information of the tags
			MemberSelector ms = new MemberSelector(
				new ExcludeFilter( true, true, true ),
				new UpdateHierarchyFilter( true ), null );
			IHmiObjectCollection tags = GetStaticCollection( new HmiObjectCollectionEventFilter( EventTypes.None, null, false ) , ms, true );
			if( tags != null ) {
				if ( 0 < tags.Count ) {
					foreach ( IHmiObject o in tags ) {
						// Objects that are not HmiTag are skipped; the cast to IHmiTagInternal
						// relies on HmiTag implementing that interface.
						if ( o is HmiTag ) {
							((IHmiTagInternal)o).HandleProjectMigrated();
						}
					}
				}
				tags.Dispose();
				tags = null;
			}
		}

		/// <summary>
		/// The base returns null in the slots of ids it could not resolve, and those slots are
		/// filled from the temporary child cache. Slot listIndex pairs with ids[startIndex +
		/// listIndex]; for example, startIndex 10 and a null in list[2] use ids[12].
		/// </summary>
		public override IList GetObjects( IHmiObjectMemberSelector memberSelector, IList ids, int startIndex, int count, bool returnBase, ContainerLoadOptions loadOptions ) {
			IList list = base.GetObjects( memberSelector, ids, startIndex, count, returnBase, loadOptions );
			// The Contains(null) scan lets the repair loop run only when at least one slot is
			// unresolved.
			if( list != null && list.Contains( null ) && ids != null && 0 < ids.Count ) {
				// There are child items that are supposed to be handled
				// different (e.g. array elements, structure elements or
				// multiplexed entries)
				for( int idIndex = startIndex, listIndex = 0; idIndex < ids.Count && listIndex < list.Count; idIndex++, listIndex++ ) {
					if( list[listIndex] == null ) {
						Guid id = Guid.Empty;
						// Ids may arrive as Guid values or as HmiObjectHandle values. Any other
						// type leaves id empty, and the slot stays null.
						if( ids[idIndex] is Guid ) {
							id = (Guid)ids[idIndex];
						}
						else if( ids[idIndex] is HmiObjectHandle ) {
							id = ((HmiObjectHandle)ids[idIndex]).Id;
						}
						if( Guid.Empty != id ) {
							list[listIndex] = GetChildHmiObject( id, returnBase );
						}
					}
				}
			}
			return list;
		}

		/// <summary>
		/// The steps run in a fixed order: parent-filter handles are rewritten first, then the
		/// array-element load is tried, then the structure-element load, then the base load. Each
		/// specialised loader reports through handled whether it produced the result, and only an
		/// unhandled request moves on to the next step.
		/// </summary>
		public override IList LoadHandles( int startIndex, int count, IHmiObjectMemberSelector memberSelector, bool storeToResultsCache ) {
			bool handled = false;
			IList result = null;

			// This part handles the case that the parent filter references
			// a non public tag, which handle needs to be patched to the parent public tag.
			ParentFilter parentFilter = memberSelector.GetFilter( typeof(ParentFilter).FullName ) as ParentFilter;
			if ( parentFilter != null ) {
				// The handle list is cloned so that the original can be enumerated while the copy
				// is changed. The copy replaces the filter's handles only if some handle was
				// rewritten, and that change is made on the caller's member selector.
				HmiObjectHandleList handleList = (HmiObjectHandleList) ((ICloneable)((HmiObjectHandleFilter)parentFilter).Handles).Clone();
				bool modified = false;
				foreach ( HmiObjectHandle handle in ((HmiObjectHandleFilter)parentFilter).Handles ) {
					// Example: a handle of a structure element whose parent is a structure tag
					// inside folder F is replaced by F's handle, so the query runs against the
					// public parent folder.
					HmiObjectHandle parentFolderHandle = this.GetParentFolderHandle( handle );
					// An empty result means no base object could be loaded along the way; in that
					// case the original handle is kept.
					if ( parentFolderHandle.IsEmpty == false && handle != parentFolderHandle) {
						handleList.Remove( handle );
						modified = true;
						handleList.Add( parentFolderHandle );
					}
				}
				if ( modified ) {
					((HmiObjectHandleFilter)parentFilter).Handles = handleList;
				}
			}

			// This the handling of loading array elements
			result = this.LoadArrayElementHandles( startIndex, count, memberSelector, storeToResultsCache, out handled );	
			if ( handled == false ) {
				// This is the handling of loading structure elements
				result = this.LoadStructureElementHandles( startIndex, count, memberSelector, storeToResultsCache, out handled );
			}
			if ( handled == false ) {
				// Fallback to the base implementation
				result = base.LoadHandles( startIndex, count, memberSelector, storeToResultsCache );
			}

			return result;
		}

		/// <summary>
		/// Handles only a name filter with exactly one name of the exact form "name[index]". The
		/// method clones the selector, adds the array name to the clone's name filter, requires an
		/// array count above 1, loads through the base, and returns the handle of the element at
		/// that index in the first array tag found. In every other case it returns null with
		/// handled false.
		/// </summary>
		private IList LoadArrayElementHandles( int startIndex, int count, IHmiObjectMemberSelector memberSelector, bool storeToResultsCache, out bool handled ) {
			handled = false;

			// check if the member selector only contains the technologicalname array element member :
			NameFilter nameFilter = memberSelector.GetFilter( typeof( NameFilter ).FullName ) as NameFilter;
			if ( nameFilter != null ) {
				string tagName = null;
				int arrayIndex = -1;
				bool success = false;
				IList names = nameFilter.Names;
				if( names != null && names.Count == 1 ) {
					string name = names[0] as string;
					if( name != null && name.EndsWith( "]" ) ) {
						// Because the pattern is anchored, Matches gives at most one match;
						// ParseArrayElement then applies the 0 to 4999 index range.
						MatchCollection matches = ArrayElementNamePattern.Matches( name );
						if( matches.Count == 1 ) {
							success = ParseArrayElement( name, out tagName, out arrayIndex );
						}
					}
				}
                if( success) { 
					// load the parent array object:
					IHmiObjectMemberSelector cloneMemberSelector = ((ICloneable)memberSelector).Clone() as IHmiObjectMemberSelector;
					NameFilter cloneNameFilter = cloneMemberSelector.GetFilter( typeof( NameFilter ).FullName ) as NameFilter;
					if ( cloneNameFilter != null ) {
						cloneNameFilter.AddName( tagName );
						// The greater-than-1 condition means a tag with ArrayCount 1 or 0 is not
						// treated as an array here.
						cloneMemberSelector.AddFilter( new ArrayCountFilter(1, CompareOperator.Greater) );
						IList arrayTags = base.LoadObjects( startIndex, count, cloneMemberSelector, true, false, storeToResultsCache );
						if ( arrayTags != null ) {
							if ( 0 < arrayTags.Count ) {
								// Only the first loaded object is used; any further array tags
								// returned are ignored.
								IHmiTagInternal parentArrayTag = arrayTags[0] as IHmiTagInternal;
								if ( parentArrayTag != null ) {
									IHmiObject arrayElement = parentArrayTag.GetArrayElement( arrayIndex, true );
									if ( arrayElement != null ) {
										handled = true;
										return new HmiObjectHandleList(1) { arrayElement.Handle }; 
									}
								}
							}
						}
					}
                }
            }

			return null;
		}

		/// <summary>
		/// Resolves a dotted name such as "S.Field" or "A[2].Field". GetRootStructureTag finds the
		/// root tag and builds a technological name filter, and ExpandRootStructureTag loads every
		/// descendant. A clone of the selector, with its parent and name filters swapped for that
		/// technological name filter, is then loaded, and the handle of the first HmiTag found is
		/// returned. When this path does not apply, the method returns an empty list with handled
		/// false, so LoadHandles still falls back to the base.
		/// </summary>
		public IList LoadStructureElementHandles( int startIndex, int count, IHmiObjectMemberSelector memberSelector, bool storeToResultsCache, out bool handled ) {
			handled = false;
			// Only a MemberSelector supports the Clone and RemoveFilterOfType calls used below.
			if( !( memberSelector is MemberSelector ) ) {
				return new HmiObjectHandleList();
			}

			// Look for complicate filters and extract the root tag if there is one
			string technologicalNameFilter;
			// A clone is passed because GetRootStructureTag replaces the name filter of the
			// selector it receives.
			HmiTag rootTag = GetRootStructureTag( startIndex, count, ((MemberSelector)memberSelector).Clone() as MemberSelector, storeToResultsCache, out technologicalNameFilter );
			if( rootTag == null ) {
				return new HmiObjectHandleList();
			}

			// Make sure that the hierarchy information of the root tag is up to date
			ExpandRootStructureTag( rootTag );

			// Prepare the real load
			MemberSelector loadMemberSelector = ((MemberSelector)memberSelector).Clone() as MemberSelector;
			// With the parent and name filters gone, the element is matched by its technological
			// name alone.
			loadMemberSelector.RemoveFilterOfType( typeof( ParentFilter ) );
			loadMemberSelector.RemoveFilterOfType( typeof( NameFilter ) );
			loadMemberSelector.AddFilter( new TechnologicalNameFilter( technologicalNameFilter ) );

			// Do the real load
			IList loadResult = base.LoadObjects( startIndex, count, loadMemberSelector, true, true, storeToResultsCache);
			HmiTag resultTag;
			if( loadResult == null || loadResult.Count == 0 || (resultTag = loadResult[0] as HmiTag) == null ) {
				return new HmiObjectHandleList();
			}

			// Prepare the result list
			handled = true;
			return new HmiObjectHandleList(1) { resultTag.Handle };
		}

		/// <summary>
		/// Needs exactly one name, and that name must contain a dot. The first dot-separated part,
		/// stripped of a valid "[index]" suffix, is loaded by name as the root tag. The filter is
		/// the root's technological name followed by the rest of the original text after the root's
		/// Name length. Example: "Tank[2].Level" with a root whose technological name is "T1" gives
		/// "T1[2].Level".
		/// </summary>
		private HmiTag GetRootStructureTag( int startIndex, int count, MemberSelector memberSelector, bool storeToResultsCache, out string technologicalNameFilter ) {
			technologicalNameFilter = string.Empty;

			// Look for the simple case : single Name filter.
			NameFilter nameFilter = memberSelector?.GetFilter( typeof( NameFilter ).FullName ) as NameFilter;
			if( nameFilter == null || nameFilter.Names == null || nameFilter.Names.Count != 1 ) {
				return null;
			}

			string rootArray = nameFilter.Names[0] as string;
			if( rootArray == null || rootArray.Contains( "." ) == false ) {
				// There is no information available for the simple case
				// except for some odd cases like "T.<FLATTAG>"
				return null;
			}

			// RemoveEmptyEntries drops empty parts, so ".X" yields the single part "X".
			string[] rootArrayParts = rootArray.Split( new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries );

			// Analyze the name. The name can either be a structure tag 
			// (structure element)
			// or an array tag
			string rootTagName;
			int rootTagIndex;
			// When the first part ends in "]" but fails to parse (for example "A[9999]"), the
			// ternary falls back to rootArrayParts[0] and searches for the bracketed text
			// unchanged.
			rootTagName = rootArrayParts[0].EndsWith( "]" ) && ParseArrayElement( rootArrayParts[0], out rootTagName, out rootTagIndex ) ? rootTagName : rootArrayParts[0];

			// Do a special query to look for the root tag
			memberSelector.RemoveFilterOfType( typeof( NameFilter ) );
			memberSelector.AddFilter( new NameFilter( rootTagName ) );
			IList loadResult = base.LoadObjects( startIndex, count, memberSelector, true, true, storeToResultsCache);
			HmiTag result;
			if( loadResult == null || loadResult.Count == 0 || (result = loadResult[0] as HmiTag) == null ) {
				return null;
			}

			//Prepare the technologicalNameFilter
			technologicalNameFilter = result.TechnologicalName + rootArray.Substring( result.Name.Length );

			return result;
		}

		/// <summary>
		/// Loads every descendant depth-first by id through the base lookup, so that all element
		/// tags exist before the technological name query runs. Child ids that do not resolve to an
		/// HmiTag are skipped along with their subtrees, and the recursion depth equals the nesting
		/// depth.
		/// </summary>
		private void ExpandRootStructureTag( HmiTag tag ) {
			if( tag.ChildGuids.Length == 0 ) {
				// No need to recurse for primitive types
				return;
			}

			foreach( Guid guid in tag.ChildGuids ) {
				HmiTag childTag = base.GetHmiObject( guid, true ) as HmiTag;
				if( childTag != null ) {
					ExpandRootStructureTag( childTag );
				}
			}
		}

		/// <summary>
		/// An empty handle or a handle that is not a tag is returned unchanged. Otherwise the
		/// method climbs the parent chain while the parents are tags and returns the first parent
		/// that is not a tag, or Empty when a base object cannot be loaded. Example: element E
		/// inside structure S inside folder F returns F.
		/// </summary>
		private HmiObjectHandle GetParentFolderHandle( HmiObjectHandle handle ) {
			if ( handle.IsEmpty == true || TypeResolver.IsTag( handle.HmiType ) == false ) {
				return handle;
			}

			int iter = 0;
			HmiObjectHandle currentHandle = handle;
			do {
				// Bounds the climb: after 51 tag-to-tag moves the current tag handle is returned,
				// so even a parent chain that loops comes to an end.
				if ( iter > 50 ) {
					return currentHandle;
				}

				// When no base object exists, the null-conditional yields null, HasValue is false,
				// and Empty is returned.
				HmiObjectHandle? currentParentFolderHandle = currentHandle.GetHmiBaseObject( this.Context )?.Parent;
				if ( !currentParentFolderHandle.HasValue || !TypeResolver.IsTag( currentParentFolderHandle.Value.HmiType ) ) {
					return currentParentFolderHandle ?? HmiObjectHandle.Empty;
				}

				++iter;
				currentHandle = currentParentFolderHandle.Value;
			} while ( true );
		}

		/// <summary>
		/// Normalises AreaPointerValid in initData to a bool and moves every key listed in
		/// postInitProperties out of initData into postInitData; if nothing is left, the base
		/// receives null. After the base has created the object, the held-back values are applied
		/// to its base tag: InternalDataType is mapped to a data type on the connection's PLC,
		/// Symbol is copied under the tag, and any other key is set through SetProperty. The
		/// caller's dictionary is changed in place and loses those keys.
		/// </summary>
		public override IHmiObject CreateHmiObject( HmiObjectHandle parent, string name, IDictionary initData, CopyOptions options, Guid id, Type subType ) {
            IDictionary postInitData = null;
            bool setAreaPointerValid = false;
            if(initData != null) {
                if(initData.Contains("AreaPointerValid")) {
                    
                    // A bool is kept as it is. A string becomes true for "true" in any case or for
                    // "1", otherwise false, and the string is replaced by the bool. Any other type
                    // leaves the flag false and the entry unchanged.
                    object asValue = initData["AreaPointerValid"];
                    if(asValue != null) {
                        if(asValue is bool) {
                           
                            setAreaPointerValid = (bool)asValue;
                        }
                        else if(asValue is string) {
                           
                            string stringValue = (string)asValue;
                            if(string.Compare("true", stringValue, true, System.Globalization.CultureInfo.InvariantCulture) == 0 || "1" == stringValue) {
                                setAreaPointerValid = true;
                            }
                            initData["AreaPointerValid"] = setAreaPointerValid;
                        }
                    }
                }
     
                // Held-back values go into a ListDictionary, which keeps insertion order, so they
                // are applied in the order of postInitProperties. Connection is therefore set
                // before InternalDataType reads tag.Connection, and a found InternalDataType
                // overrides an earlier DataType entry.
                foreach(string tag in postInitProperties) {
                    if(initData.Contains(tag)) {
                        if(postInitData == null) {
                            postInitData = new System.Collections.Specialized.ListDictionary();
                        }
                        postInitData.Add(tag, initData[tag]);
                        initData.Remove(tag);
                    }
                }
                // AreaPointerValid is not in postInitProperties, so it stays in initData and
                // reaches the base. If every key was moved, initData becomes null and the Address
                // check after creation is skipped.
                if(initData.Count == 0) {
                    initData = null;
                }
            }

			IHmiObject hmiObject = base.CreateHmiObject( parent, name, initData, options, id, subType );
            if(hmiObject != null) {
               
                if(postInitData != null) {
                    
                    IHmiTag tag = hmiObject.BaseHmiObject as IHmiTag;
                    if(tag != null) {
                        foreach(DictionaryEntry tagProp in postInitData) {
                            string propertyName = tagProp.Key as string;
                            if(propertyName != null) {
                                if("InternalDataType" == propertyName) {
                                    // Enum.Parse is case-sensitive and accepts a member name or a
                                    // numeric string. Any other value throws, and a null value
                                    // throws on ToString.
                                    int internalDataType = (int)Enum.Parse( typeof( InternalDataTypes ), tagProp.Value.ToString(), false );
                                    HmiObjectHandle connectionHandle = tag.Connection;
                                    string plcId, cpuId;
                                    // Without a connection handle of connection type, plcId keeps
                                    // the internal AS id default from GetConnectionInfo.
                                    GetConnectionInfo( connectionHandle, out plcId, out cpuId );
                                    if(DataTypeManager is IHmiDataTypeManager) {
                                        HmiObjectHandle dataTypeHandle = ((IHmiDataTypeManager)DataTypeManager).GetDataTypeOnPlc( internalDataType, plcId );
                                        if(!dataTypeHandle.IsEmpty) {
                                            ((IHmiTagPropsBase)tag).DataType = dataTypeHandle;
                                            // Finding a data type cancels the forced area-pointer
                                            // setting applied further down.
                                            setAreaPointerValid = false;
                                        }
                                    }
                                    // continue skips the generic SetProperty call for this key,
                                    // because the data type has already been handled.
                                    continue;
                                }
                                else if( "Symbol" == propertyName ) {
                                        
                                    // The symbol may arrive as a handle or as an object. The
                                    // symbol manager copies it under the new tag, and the copy's
                                    // base handle becomes the Symbol value. Any other value type,
                                    // an empty handle or a failed copy leaves Symbol unset.
                                    object symbol = tagProp.Value;
                                    HmiObjectHandle value = HmiObjectHandle.Empty;
                                    IHmiObject surrogate = null;
                                    if(symbol is HmiObjectHandle ) {
                                        HmiObjectHandle h = (HmiObjectHandle)symbol;
                                        if(!h.IsEmpty) {
                                            surrogate = h.GetHmiBaseObject(Context);
                                        }
                                    }
                                    else {
                                        IHmiObject s = symbol as IHmiObject;
                                        if(s != null){
                                            surrogate = s;
                                        }
                                    }

                                    IHmiObjects symbolManager = base.ManagerHost[TypeResolver.Symbol];
                                    if(symbolManager != null && surrogate != null) {
                                        IHmiObject proxy = symbolManager.CopyHmiObject(
                                            surrogate,
                                            tag.Handle,
                                            null,
                                            0,
                                            null,
                                            Guid.Empty,
                                            null);
                                        if(proxy != null) {
                                            value = proxy.BaseHmiObject.Handle;
                                        }
                                    }

									if(!value.IsEmpty) {
										IPropertyAccess propertyAccess = hmiObject.BaseHmiObject as IPropertyAccess;
										if(propertyAccess != null) {
											propertyAccess.SetProperty( "Symbol", value );
										}
									}

                                    continue;
                                }

                                ((IPropertyAccess)tag).SetProperty( propertyName, tagProp.Value );
                            }
                        }
                    }
                }
				// Runs after the held-back properties, so an InternalDataType that resolved to a
				// data type has already switched this off.
				if(setAreaPointerValid) {
					IHmiTagInternal tagInternal = hmiObject.BaseHmiObject as IHmiTagInternal;
					if(tagInternal != null) {
						tagInternal.ForceAreaPointerValid();
					}
				}
				// An Address entry that is an empty handle is applied once more after the
				// held-back properties have been set, so the created tag ends with no address.
				if(initData != null && initData.Contains("Address")) {
					object address = initData["Address"];
					if(address is HmiObjectHandle && ((HmiObjectHandle)address).IsEmpty ) {
						IHmiTagBase tagBase = hmiObject.BaseHmiObject as IHmiTagBase;
						if(tagBase != null) {
							tagBase.Address = HmiObjectHandle.Empty;
						}
					}
				}
            }
			return hmiObject;
		}

		/// <summary>
		/// Determines the copy scenario first. A dummy proxy copied through the faceplate wizard is
		/// routed through CopyHmiChild. An array element copied other than device-to-device is
		/// renamed after its new parent, and everything else goes through the base copy. For the
		/// listed project-copy scenarios, the power-tag state is then reset and ChildrenAddedEvent
		/// fires when the copy has tag children.
		/// </summary>
		public override IHmiObject CopyHmiObject( IHmiObject source, HmiObjectHandle parent, string name, CopyOptions options, IDictionary initData, Guid id, ICopier copier ) {
            IHmiObject result = null;
			CopyScenarios scenario = GetCopyScenario( source, copier );
			if(DatabaseNameService != null && !parent.IsEmpty) {
				// The return value of ExistHmiProperty is discarded; the call is made only when a
				// name service exists and the parent handle is not empty.
				DatabaseNameService.ExistHmiProperty(TypeResolver.Tag, "JobNumber", 1, parent.Id);
			}
            if(source != null) {
                IHmiTagInternal sourceTag = source.BaseHmiObject as IHmiTagInternal;
                if(sourceTag != null) {
                    // Both wizard flags must be set in the scenario; one flag on its own does not
                    // select this path.
                    if((scenario & (CopyScenarios.FaceplateInstanceViaWizardFromGallery | CopyScenarios.FaceplateInstanceViaWizardFromLibrary)) == (CopyScenarios.FaceplateInstanceViaWizardFromGallery | CopyScenarios.FaceplateInstanceViaWizardFromLibrary)
                        && TagCoreTypes.DummyProxy == sourceTag.CoreType) {
                            result = CopyHmiChild(sourceTag, parent, options, initData, id, copier);
                    }
                    else {
                        if(copier!=null && copier.CopyType != CopyTypes.DeviceToDevice
                            && ((IHmiTag)sourceTag).IsArrayElement) {
                                IHmiObject parentObject = parent.GetHmiBaseObject(Context);
                                if(parentObject != null) {
                                    // Example: parent "Pump" and SortIndex 4 give "Pump[4]". The
                                    // invariant culture keeps the digits unlocalised, and if the
                                    // parent object is not found the given name is kept.
                                    name = String.Format(System.Globalization.CultureInfo.InvariantCulture,"{0}[{1}]", parentObject.Name, ((IHmiTag)sourceTag).SortIndex);
                                }
                        }
                    }
                }
            }
			if( result == null ) {
				result = base.CopyHmiObject( source, parent, name, options, initData, id, copier );
			}

			// The switch tests scenario for equality, so a scenario value that combines flags
			// matches none of these cases.
			switch(scenario) {
			case CopyScenarios.ProjectCopyTagTables:
			case CopyScenarios.FaceplateInstanceViaWizardFromLibrary:
			case CopyScenarios.ProjectCopyTagGroup:
			case CopyScenarios.ProjectCopyFolder:
			case CopyScenarios.ProjectCopyTagTable:
				if ( result != null ) {
					IHmiTag rs = result.BaseHmiObject as IHmiTag;
					if ( rs != null ) {
						rs.IsPowerTag = BoolOrUndefined.Undefined;
					}
					IHmiBaseInfo qi = result as IHmiBaseInfo;
					if ( qi != null && qi.HasChildren(TypeResolver.Tag) ) {
						OnChildrenAdded( result );
					}
				}
				break;
			}

			return result;
		}

		/// <summary>
		/// Applies only when source and target are two distinct HmiTag objects. It saves the
		/// target's previous job number and then branches on kind: array element, array, structure
		/// or structure element, with both sides needing the same kind. Mixed kinds and all other
		/// objects go to the base replacement at the end.
		/// </summary>
		public override IHmiObject ReplaceHmiObject( IHmiObject source, IHmiObject target, IReplacer copier ) {
			if( source != null && target != null && source != target && target is HmiTag && source is HmiTag ) {
				((HmiTag)target).SavePreviousJobNumber();

				if(((HmiTag)target).IsArrayElement && ((HmiTag)source).IsArrayElement) {
					HmiTag sourceParent = source.Parent.GetHmiBaseObject(source.Context) as HmiTag;
					HmiTag targetParent = target.Parent.GetHmiBaseObject(target.Context) as HmiTag;

					// A null entry means the source element is not mapped yet. When the parent has
					// no entry or is still NotReplaced, the parents are replaced first through a
					// recursive call, so the element maps into the target parent's elements.
					if(((ICopierInfo)copier).ObjectMap[source] == null) {
						// Replace the real array reference if there's
						// no object map entry for it already.
						IObjectMapEntry o = ((ICopierInfo)copier).ObjectMap[source.Parent] as IObjectMapEntry;
						if( o == null || o.CopyState == CopyStates.NotReplaced ) {
							ReplaceHmiObject(sourceParent, targetParent, copier);
						}
					}

					// Replace the child reference to the array tag
					int index = ((HmiTag)source).SortIndex;
					// The element at the source's SortIndex in the target parent replaces the
					// target that was passed in, so elements pair up by index and not by the
					// target given.
					IHmiObject targetTag = targetParent.GetArrayElement( index, true );
					IHmiObject result = base.ReplaceHmiObject ( source, targetTag, copier );
					// The target parent records a forward reference to the element that replaced
					// the target.
					targetParent.ForwardReferences.Add(targetTag.Handle);
					return result;
				}
				else if(((HmiTag)target).IsArray && ((HmiTag)source).IsArray) {
					// Replace array to array :
					HmiTag sourceArrayTag = (HmiTag)source;
					HmiTag targetArrayTag = (HmiTag)target;

					// minCount is the smaller of the two array counts; for a source of 10 and a
					// target of 6, indexes 0 to 5 carry their open references over.
					int minCount = sourceArrayTag.ArrayCount;
					if(targetArrayTag.ArrayCount < minCount) {
						minCount = targetArrayTag.ArrayCount; 
					}

					// The target's elements are captured before the base replacement, so that
					// afterwards the element found at each index can take over the open references
					// of the element that was there before.
					List<IHmiObject> oldTargetElements = new List<IHmiObject>();
					for(int i = 0; i < minCount; i++) {
						oldTargetElements.Add(targetArrayTag.GetArrayElement(i, true));
					}

					IHmiObject result = base.ReplaceHmiObject ( sourceArrayTag, targetArrayTag, copier );

					for(int i = 0; i < minCount; i++) {
						((HmiObject)targetArrayTag.GetArrayElement(i, true)).TakeOverOpenReference(oldTargetElements[i]);
					}

					return result;
				}
				else if(((HmiTag)target).IsStructure && ((HmiTag)source).IsStructure) {
					// Replace structure tag to structure tag:
					// only if both structure tag' data type are same.
					HmiTag sourceTag = (HmiTag)source;
					HmiTag targetTag = (HmiTag)target;

					IHmiObject sourceDataType = sourceTag.DataType.GetHmiBaseObject(source.Context);
					IHmiObject targetDataType = targetTag.DataType.GetHmiBaseObject(target.Context);
					string sourceDataTypeInternalName = sourceDataType != null ? sourceDataType.InternalName : string.Empty;
					string targetDataTypeInternalName = targetDataType != null ? targetDataType.InternalName : string.Empty;

					IHmiObject result = null;
					// Data types are compared by InternalName; when both are missing they compare
					// equal as empty strings.
					if(sourceDataTypeInternalName == targetDataTypeInternalName) {
						// save all tag which target tag referenced, we will re-reference it to structure tag.
						IList references = ((IHmiObjectReferencesEx)targetTag.ForwardReferences).GetReferencingObjects ( TypeResolver.Tag );

						targetTag.IsReplaceTarget = true;
						result = base.ReplaceHmiObject ( sourceTag, targetTag, copier );

						foreach(IHmiObject o in references) {
							targetTag.ForwardReferences.Add(o.BaseHmiObject.Handle);
						}

						targetTag.IsReplaceTarget = false;
					}
					else {
						result = base.ReplaceHmiObject(sourceTag, targetTag, copier);
					}

					return result;
				}
				else if(((HmiTag)target).IsStructureElement && ((HmiTag)source).IsStructureElement) {
					HmiTag sourceParent = source.Parent.GetHmiBaseObject(source.Context) as HmiTag;
					HmiTag targetParent = target.Parent.GetHmiBaseObject(target.Context) as HmiTag;

					if(((ICopierInfo)copier).ObjectMap[source] == null) {
						// Replace the real structure reference if there's
						// no object map entry for it already.
						IObjectMapEntry o = ((ICopierInfo)copier).ObjectMap[source.Parent] as IObjectMapEntry;
						if( o == null || o.CopyState == CopyStates.NotReplaced ) {
							ReplaceHmiObject(sourceParent, targetParent, copier);
						}
					}

					// Replace the child reference to the structure element tag
					int index = ((HmiTag)source).SortIndex;
					// As with array elements, the element at the source's SortIndex in the target
					// parent is the one that actually gets replaced.
					IHmiObject targetTag = targetParent.GetStructureElement( index, true );

					IHmiObject result = base.ReplaceHmiObject ( source, targetTag, copier );
					targetParent.ForwardReferences.Add(targetTag.Handle);
					return result;
				}
			}

			return base.ReplaceHmiObject ( source, target, copier );
		}


		public override IContext Context {
			get {
				return base.Context;
			}
		}

		/// <summary>
		/// Checks that the prototype's connection exists, is not deleted, belongs to the device,
		/// and uses the same driver as the AS id of the data type; otherwise the connection is
		/// cleared. The address is cleared when it is missing, deleted or on another device, but
		/// only if the address or the original connection handle was set. If either was cleared,
		/// the device defaults for the device type and subType are applied. The cast of the base
		/// result throws when it is not an IHmiTag.
		/// </summary>
		public override IHmiObject GetHmiPrototype( IHmiObject device, Type subType, IDictionary initData ) {
			IHmiTag tag = (IHmiTag)base.GetHmiPrototype( device, subType, initData );
			if( tag != null && device is IHmiDevice && tag is IHmiObjectState ) {
				bool setToDefaults = false;

				// Make sure the connection object is contained in the device and is of the right type
				HmiObjectHandle connectionHandle = tag.Connection;
				IHmiConnection conn = connectionHandle.GetHmiBaseObject( base.ManagerHost ) as IHmiConnection;
				IDataTypeInfoService dataTypeInfo = null;
				if( conn != null && !((IHmiObjectState)conn).Deleted && conn.Device == device ) {
					IHmiDataType dataType = ((IHmiTagPropsBase)tag).DataType.GetHmiBaseObject( base.ManagerHost ) as IHmiDataType;
					if( dataType != null ) {
						dataTypeInfo = ((IServiceProvider)dataType).GetService( typeof( IDataTypeInfoService ) ) as IDataTypeInfoService;
					}
				}
				// dataTypeInfo is assigned only inside the branch that checks conn, so a non-null
				// dataTypeInfo means conn is not null when Driver is read.
				if( dataTypeInfo == null || conn.Driver != dataTypeInfo.AsId ) {
					tag.Connection = HmiObjectHandle.Empty;
					setToDefaults = true;
				}

				// Make sure the address object is contained in the device and is of the right type
				HmiObjectHandle addressHandle = tag.Address;
				IHmiObject address = addressHandle.GetHmiBaseObject( base.ManagerHost );
				if( address == null || ((IHmiObjectState)address).Deleted || address.Device != device ) {
					// connectionHandle holds the value from before the connection was cleared, so
					// a prototype that had only a connection still gets its address reset.
					if( !addressHandle.IsEmpty || !connectionHandle.IsEmpty ) {
						tag.Address = HmiObjectHandle.Empty;
						setToDefaults = true;
					}
				}

				if( setToDefaults ) {
					((IInternalObjectAccess)((IInternalHmiObject)tag)).SetDeviceDefaults( ((IHmiDevice)device).DeviceType, subType );
				}
			}

			return tag;
		}


		/// <summary>
		/// With a device, counts only the device's tags that are neither array elements nor
		/// structure elements. Without refObject or its device, the count uses whatever the default
		/// Selector.Create() selects.
		/// </summary>
		public override int GetUserObjectCount( IHmiObject refObject ) {
			MemberSelector memberSelector = ( refObject != null && refObject.Device != null ) ? 
				Selector.Create( "IsArrayElement=0 AND IsStructureElement=0", refObject.Device, HmiType, null ) : 
				Selector.Create();
			return GetObjectCount( memberSelector );
		}


		/// <summary>
		/// In a screen module project an empty list is returned, so nothing is ever matched for
		/// copying there.
		/// </summary>
		public override IList FindMatchingObjects( ICopier copier, IHmiObject source, CopyModes copyMode ) {
            if(source.Context != null && HmiObjectConstants.IsScreenModuleProject(source.Context)) {
                return new ArrayList();
            }
			return base.FindMatchingObjects(copier, source, copyMode);
		}

		/// <summary>
		/// In an import project, only candidates with the same technological name are kept, and an
		/// empty result becomes null. When no match is left, an array element is paired with the
		/// element at the same SortIndex inside the mapped target array.
		/// </summary>
		public override IList FindMatchingObjectsForReplace( IReplacer replacer, IHmiObject source ) {
			IList mo = base.FindMatchingObjectsForReplace(replacer, source);
			if( mo != null ) {
				IContext context = source.Manager.Context;
				if( context != null && HmiObjectConstants.IsImportProject(context) ) {
					IList temp = mo;
					mo = new ArrayList();
					foreach(IHmiObject maybeEqual in temp) {
						if(maybeEqual.TechnologicalName == source.TechnologicalName) {
							mo.Add(maybeEqual);
						}
					}
					if(mo.Count == 0) {
						mo = null;
					}
				}
			}
			if(mo == null || mo.Count == 0) {
				// Try to pair array elements
				if( source is HmiTag && ((HmiTag)source).IsArrayElement ) {
					// If the (1) parent of the source is mapped, (2) the target context is available and (3) the source array element is within range ...
					HmiObjectHandle targetParent = replacer.GetTargetHandle( source.Parent );
					// All three conditions must hold: the source's parent maps to a target, this
					// manager has a context, and the target array has an element at that index.
					if( !targetParent.IsEmpty && Context != null ) {
						HmiTag targetArray = targetParent.GetHmiBaseObject( Context ) as HmiTag;
						if( targetArray != null ) {
							int index = ((HmiTag)source).SortIndex;
							IHmiObject targetArrayElement = targetArray.GetArrayElement( index, true );
							if(targetArrayElement != null) {
								mo = new ArrayList();
								mo.Add(targetArrayElement);
							}
						}
					}
				}
			}
			return mo;
		}


		/// <summary>
		/// Renamed, changed, deleted, destroyed and locked notifications are forwarded only for
		/// tags whose core type is Normal. Dummy proxies, and objects whose base is not
		/// IHmiTagInternal, raise none of them.
		/// </summary>
		public override void ObjectRenamed( IInternalHmiObject o, ObjectRenamedEventArgsCreator creator, bool sendManagerEvents ) {
			if( IsNoDummyProxy( o ) ) {
				base.ObjectRenamed( o, creator, sendManagerEvents );
			}
		}

		public override void ObjectChanged( AffectedCategories affectedCategory, IInternalHmiObject o, ObjectChangedEventArgsCreator creator, bool sendManagerEvents )
		{
			if( IsNoDummyProxy( o ) ) {
				base.ObjectChanged( affectedCategory, o, creator, sendManagerEvents );
			}
		}

		public override void ObjectDeleted( IInternalHmiObject o, HmiObjectEventArgsCreator creator, bool sendManagerEvents )
		{
			if( IsNoDummyProxy( o ) ) {
				base.ObjectDeleted( o, creator, sendManagerEvents );
			}
		}

		public override void ObjectDestroyed( IInternalHmiObject o )
		{
			if( IsNoDummyProxy( o ) ) {
				base.ObjectDestroyed( o );
			}
		}

		public override void ObjectLocked( IInternalHmiObject o, ObjectLockedEventArgsCreator creator )
		{
			if( IsNoDummyProxy( o ) ) {
				base.ObjectLocked( o, creator );
			}
		}


		/// <summary>
		/// A dummy proxy under a tag is copied at once through CopyHmiChild. A tag with tag
		/// children takes its copy mode from the copier's object map, and in Clone mode it is
		/// copied now with NewId removed from options and the copier switched to Clone. In every
		/// other case null is returned, leaving the copy to the normal flow.
		/// </summary>
		public override IHmiObject BeforeCopying( ICopier copier, IHmiObject source, ref HmiObjectHandle parentHandle, ref CopyOptions options ) {
			IHmiObject result = null;

			IHmiTagInternal sourceTag = source.BaseHmiObject as IHmiTagInternal;
			if( sourceTag != null ) {
				if( TypeResolver.IsTag( source.Parent.HmiType ) && sourceTag.CoreType == TagCoreTypes.DummyProxy ) {
					result = CopyHmiChild( sourceTag, parentHandle, options, null, Guid.Empty, copier );
				}
				else if ( sourceTag.HasChildrenInternal( TypeResolver.Tag ) )  {
					CopyModes copyMode = CopyModes.Clone;

					ICopierInfo copierInfo = copier as ICopierInfo;
					if( copierInfo != null ) {
						IObjectMapEntry objectMapEntry = copierInfo.ObjectMap[source.Handle] as IObjectMapEntry;
						if( objectMapEntry != null ) {
							copyMode = GetCopyMode( source, objectMapEntry );
						}
					}

					if ( Siemens.Welrator.Hmi.Utah.Common.Base.CopyModes.Clone == copyMode )	{
						// options is passed by ref, so the caller also sees NewId cleared.
						options &= ~Siemens.Welrator.Hmi.Utah.Common.Base.CopyOptions.NewId;
						copier.CurrentCopyMode = Siemens.Welrator.Hmi.Utah.Common.Base.CopyModes.Clone;
						result = CopyHmiObject ( source, parentHandle, null, options, null, Guid.Empty, copier );
					}
				}
			}

			return result;
		}

		public override IHmiPersistObject GetHmiPersistObject(PersistObjectCreateContext context) {
			return new TagPersistObject();
		}

		/// <summary>
		/// Follows entry.Parent recursively while the parent's source is a tag, so the highest
		/// entry whose parent is not a tag decides. That entry yields Clone when its mode is not
		/// Copy and its own source is a tag whose parent is also a tag; otherwise its CopyMode is
		/// returned.
		/// </summary>
		private CopyModes GetCopyMode( IHmiObject source, IObjectMapEntry entry ) {
			CopyModes copyMode = CopyModes.Clone;

			HmiObjectHandle sourceParent;
			if( entry.Parent != null ) {
				sourceParent = entry.Parent.SourceHandle;
				if( TypeResolver.IsTag( sourceParent.HmiType ) ) {
					return GetCopyMode( source, entry.Parent );
				}
			}

			bool parentIsStructureAndCopyMode = false;
			if( entry.CopyMode != CopyModes.Copy ) {
				sourceParent = entry.SourceHandle;
				if( TypeResolver.IsTag( sourceParent.HmiType ) ) {
					sourceParent = entry.SourceHandle;
					IHmiObject sourceParentHmiObject = sourceParent.GetHmiBaseObject( source.Context );
					if( sourceParentHmiObject != null ) {
						sourceParent = sourceParentHmiObject.Parent;
						parentIsStructureAndCopyMode = TypeResolver.IsTag( sourceParent.HmiType );
					}
				}
			}

			if( !parentIsStructureAndCopyMode ) {
				copyMode = entry.CopyMode;
			}

			return copyMode;
		}

		/// <summary>
		/// Turns the filter text into a selector sorted by SortIndex; returns null when no enum
		/// manager is available.
		/// </summary>
		private System.Collections.IList GetEnumIds( string dataTypeFilter ) {
			if( EnumManager != null ) {
				MemberSelector enumSelector = Selector.Create( dataTypeFilter, "SortIndex ASC" );
				return DAHelper.LoadIds( EnumManager, enumSelector );
			}
			return null;
		}

		private System.Collections.IList GetEnumIdsEx( IHmiObjectMemberSelector selector ) {
			if( EnumManager != null ) {
				return DAHelper.LoadIds( EnumManager, selector );
			}
			return null;
		}

		/// <summary>
		/// Wraps the filter text in a string filter combined with an exclude filter, sorted by
		/// SortIndex; returns null without a data type manager.
		/// </summary>
		private System.Collections.IList GetDataTypeIds( string dataTypeFilter ) {
			if( DataTypeManager != null ) {
				MemberSelector dataTypeSelector = 
					new MemberSelector( 
					new ExcludeFilter( true, true, true ),
					new StringFilter( dataTypeFilter ), "SortIndex ASC" );
				return DAHelper.LoadIds( DataTypeManager, dataTypeSelector );
			}
			return null;
		}

		/// <summary>
		/// Appends the structure ids to the list of data type ids, changing the list that DAHelper
		/// returned. When the data type list is null, the structure list is used alone, and when no
		/// structure ids come back the data type ids are returned unchanged.
		/// </summary>
		private System.Collections.IList GetDataTypeIdsEx( IHmiObjectMemberSelector selector ) {
			System.Collections.IList dataTypeIds = null;
			if( DataTypeManager != null ) {
				dataTypeIds = DAHelper.LoadIds( DataTypeManager, selector );
			}
			if( StructureManager != null ) {
				System.Collections.IList structureIds = DAHelper.LoadIds( StructureManager, selector );
				if( dataTypeIds != null && structureIds != null ) {
					foreach( object o in structureIds ) {
						dataTypeIds.Add( o );
					}
				}
				else if( dataTypeIds == null ) {
					dataTypeIds = structureIds;
				}
			}
			return dataTypeIds;
		}

		/// <summary>
		/// Each manager is looked up from ManagerHost on first access and cached. A null result is
		/// not cached, so it is looked up again on the next access.
		/// </summary>
		IHmiObjectManagerDataAccess dataTypeManager;
		IHmiObjectManagerDataAccess structureManager;

		private IHmiObjectManagerDataAccess DataTypeManager {
			get {
				if( dataTypeManager == null && ManagerHost != null ) {
					dataTypeManager = ManagerHost[TypeResolver.DataType] as IHmiObjectManagerDataAccess;
				}
				return dataTypeManager;
			}
		}

		private IHmiObjectManagerDataAccess StructureManager {
			get {
				if( structureManager == null && ManagerHost != null ) {
					structureManager = ManagerHost[TypeResolver.Structure] as IHmiObjectManagerDataAccess;
				}
				return structureManager;
			}
		}

		IHmiObjectManagerDataAccess enumManager;
		private IHmiObjectManagerDataAccess EnumManager {
			get {
				if( enumManager == null && ManagerHost != null ) {
					enumManager = ManagerHost[TypeResolver.Enum] as IHmiObjectManagerDataAccess;
				}
				return enumManager;
			}
		}

        /// <summary>
        /// Delegates with enumerations excluded.
        /// </summary>
        public IHmiObjectMemberSelector BuildDataTypeSelector(IHmiObjectMemberSelector dataTypeSelector) {
            return DoBuildDataTypeSelector( dataTypeSelector, false );
        }

        /// <summary>
        /// Returns null for a null or empty array instead of a selector that matches nothing.
        /// </summary>
        public IHmiObjectMemberSelector BuildDataTypeSelector(System.Guid[] guids) {
            IHmiObjectMemberSelector memberSelector = null;
            if(guids != null && guids.Length>0) {
                memberSelector = new MemberSelector(new DataTypeIdFilter(guids), null);
            }
            return memberSelector;
        }

		/// <summary>
		/// Selects the data types of the given internal types on the PLC with id plcId, sorted by
		/// SortIndex; matching enumerations are included.
		/// </summary>
		public IHmiObjectMemberSelector BuildDataTypeSelector( HashSet<InternalDataTypes> dataTypes, string plcId ) {
			MemberSelector selector = new MemberSelector( new InternalDataTypesFilter( plcId, dataTypes), "SortIndex ASC" );
			return DoBuildDataTypeSelector( selector, true );
		}

		public IHmiObjectMemberSelector BuildDataTypeSelector( InternalDataTypes dataType, string plcId ) {
			return BuildDataTypeSelector( new HashSet<InternalDataTypes> { dataType }, plcId );
		}

        /// <summary>
        /// Collects the matching data type and structure ids into a DataTypeIdFilter, adding enum
        /// ids only when queryEnumerations is true. Enums are queried only after data types were
        /// found, so with no matching data types the result is null even if enums match.
        /// </summary>
        private IHmiObjectMemberSelector DoBuildDataTypeSelector( IHmiObjectMemberSelector dataTypeSelector, bool queryEnumerations ) {
            IList dataTypeIds = GetDataTypeIdsEx( dataTypeSelector );
            if( dataTypeIds != null && 0 < dataTypeIds.Count ) {
                DataTypeIdFilter filterDataTypeId = new DataTypeIdFilter( dataTypeIds );
                if( queryEnumerations ) {
                    IList enumIds = GetEnumIdsEx( dataTypeSelector );
                    if( enumIds != null && 0 < enumIds.Count ) {
                        filterDataTypeId.Guids.AddRange( enumIds );
                    }
                }
                return new MemberSelector( filterDataTypeId, null );
            }
            return null;
        }

		/// <summary>
		/// Counts across all devices; each counted tag first refreshes its power-tag state.
		/// </summary>
		public int CountPowerTags() {
			return CountSingleAndArrayTags(null) + CountStructureTags(null);
		}

		/// <summary>
		/// A null device yields 0, unlike the parameterless overload, which counts every device.
		/// </summary>
		public int CountPowerTags( IHmiObject device ) {
			if( device == null )
				return 0;
			return CountSingleAndArrayTags( device ) + CountStructureTags( device );
		}

		/// <summary>
		/// Selects tags that are not arrays and have a connection, and that are either single tags
		/// or array elements, optionally on one device. A cheap count decides whether to load at
		/// all. Each loaded tag refreshes its power-tag state before IsPowerTag is read, so the
		/// result reflects the current state and the refresh persists as a side effect.
		/// </summary>
		private int CountSingleAndArrayTags( IHmiObject device ) {
			int result = 0;
			MemberSelector ms = new MemberSelector( new IMemberSelectorFilter[] {
				new ExcludeFilter( true, true, true ),
				new TagFlagFilter( (int)TagFlags.IsArray, (int)TagFlags.None ),
				new NotFilter(
				new ConnectionIdFilter( System.Guid.Empty ) ), new OrFilter( (IMemberSelectorFilter)StaticTagSelectors.SingleTagSelector, new TagFlagFilter( (int)TagFlags.IsArrayElement, (int)TagFlags.IsArrayElement ) ) }, null );
			if( device != null ) {
				ms.AddFilter( new DeviceNumberFilter( device.DeviceNumber ) );
			}

			int count = GetObjectCount( ms );
			if( 0 < count ) {
				IList list = DAHelper.LoadObjects( this, ms, 0, true );
				if( list != null && 0 < list.Count ) {
					foreach( IHmiObject o in list ) {
						if( o == null )
							continue;
						IHmiTag tag = o.BaseHmiObject as IHmiTag;
						IHmiTagInternal ti = o.BaseHmiObject as IHmiTagInternal;
						if( tag == null || ti == null )
							continue;
						ti.UpdatePowerTagState();
						if( BoolOrUndefined.True == tag.IsPowerTag ) {
							result++;
						}
					}
				}
			}

			return result;
		}

		private int CountStructureTags( IHmiObject device ) {
			int result = 0;
			MemberSelector ms = new MemberSelector( new IMemberSelectorFilter[] {
				new ExcludeFilter( true, true, true ),
				new NotFilter(
				new ConnectionIdFilter( System.Guid.Empty ) ),
				new TagFlagFilter( (int)TagFlags.IsStructure, (int)TagFlags.IsStructure ), 
				new TagFlagFilter( (int)TagFlags.IsArray, (int)TagFlags.None ),
				new TagFlagFilter( (int)TagFlags.IsArrayElement, (int)TagFlags.None ),
				new TagFlagFilter( (int)TagFlags.IsStructureElement, (int)TagFlags.None ) }, null );
			if( device != null ) {
				ms.AddFilter( new DeviceNumberFilter( device.DeviceNumber ) );
			}

			// Loads directly, without a pre-count. Plain structure tags marked as power tags count
			// only if their data type can still be resolved.
			IList list = DAHelper.LoadObjects( this, ms, true );
			if( list != null && 0 < list.Count ) {
				foreach( IHmiObject o in list ) {
					if( o == null )
						continue;
					IHmiTag tag = o.BaseHmiObject as IHmiTag;
					IHmiTagInternal ti = o.BaseHmiObject as IHmiTagInternal;
					if( tag == null || ti == null )
						continue;
					ti.UpdatePowerTagState();
					if( BoolOrUndefined.True == tag.IsPowerTag ) {
						if( ((IHmiTagPropsBase)tag).DataType.GetHmiObject( Context ) != null ) {
							result++;
						}
					}
				}
			}

			return result;
		}

		/// <summary>
		/// plcId defaults to the internal AS id and cpuId to "Default". Both are overwritten only
		/// when the handle is of connection type and resolves to an IHmiConnection; null ConnParams
		/// keeps the default cpuId.
		/// </summary>
		void GetConnectionInfo( HmiObjectHandle connectionHandle, out string plcId, out string cpuId ) {
			plcId = DataTypeConstants.InternalAsId;
			cpuId = "Default";
			if( TypeResolver.IsConnection( connectionHandle.HmiType ) ) {
				IHmiObject connection = connectionHandle.GetHmiObject( Context );
				if( connection != null && connection.BaseHmiObject is IHmiConnection ) {
					IHmiConnection conn = connection.BaseHmiObject as IHmiConnection;
					if( conn != null ) {
						plcId = conn.Driver;
						if( conn.ConnParams != null ) {
							cpuId = conn.ConnParams.PlcCPU;
						}
					}
				}
			}
		}

		/// <summary>
		/// A null set and an empty set both throw ArgumentNullException. The result is false for an
		/// empty handle, a handle of another type, an object that is not a service provider, or a
		/// tag without a data type info service.
		/// </summary>
		public bool HasValidDataType( HmiObjectHandle tagHandle, HashSet<InternalDataTypes> dataTypes ) {
			bool result = false;
			if( dataTypes == null || dataTypes.Count == 0 ) {
				throw new System.ArgumentNullException( "dataTypes" );
			}
			if( !tagHandle.IsEmpty && tagHandle.HmiType == HmiType ) {
				System.Guid guid = tagHandle.Id;
				IServiceProvider iTag = base.GetHmiObject( guid, true ) as IServiceProvider;
				if( iTag != null ) {
					IDataTypeInfoService ds = iTag.GetService( typeof(IDataTypeInfoService) ) as IDataTypeInfoService;
					if( ds != null ) {
						InternalDataTypes internalDataType = (InternalDataTypes)ds.InternalDataType;
						result = dataTypes.Contains( internalDataType );
					}	
				}
			}
			return result;
		}

		/// <summary>
		/// Returns the shared static selector for each known kind and null for any other value.
		/// </summary>
		public IHmiObjectMemberSelector GetDefaultSelector( DefaultTagSelectors type ) {
			switch( type ) {
				case DefaultTagSelectors.SingleTagSelector:
					return StaticTagSelectors.SingleTagSelector;
				case DefaultTagSelectors.NoArrayTagsSelector:
					return StaticTagSelectors.NoArrayTagsSelector;
				case DefaultTagSelectors.ProToolTagSelector:
					return StaticTagSelectors.ProToolTagSelector;
				case DefaultTagSelectors.FlatTagSelector:
					return StaticTagSelectors.FlatTagSelector;
			}
			return null;
		}

		public IHmiObjectCollection GetHmiObjectCollectionUnion( IHmiObjectCollectionEventFilter eventFilter, HmiObjectHandle parent ) {
			return GetHmiObjectCollection( eventFilter, parent, "Name ASC" );
		}

		public IHmiObjectCollection GetHmiObjectCollectionUnion( IHmiObjectCollectionEventFilter eventFilter, string filter ) {
			MemberSelector ms = Selector.Create( filter, "Name ASC" );
			return GetHmiObjectCollection( eventFilter, ms );
		}

		/// <summary>
		/// Returns null for a deleted parent. Events are suspended on the new tag during Create and
		/// ObjectCreated and resumed in finally even when Create throws, and the caller receives
		/// the instance proxy.
		/// </summary>
		public IHmiObject CreateChild( IHmiObject parentHmiObject, IDictionary initData, Siemens.Welrator.Hmi.Utah.Tag.TagChildTypes tagChildType) {
			IHmiObjectState objectState = parentHmiObject as IHmiObjectState;
			if( objectState != null && objectState.Deleted )
				return null;

			HmiTag hmiObject = new HmiTag(tagChildType);

			((IHmiObjectEvents)hmiObject).SuspendEvents();
			try {
				hmiObject.Create( parentHmiObject, initData, null );
				hmiObject.ObjectCreated();
			} 
			finally {
				((IHmiObjectEvents)hmiObject).ResumeEvents();
			}

			return hmiObject.GetInstanceProxy();
		}

		public event HmiObjectEventHandler ChildrenAddedEvent;

		/// <summary>
		/// Acts only on the tag's display name text; any other text, and the internal object name,
		/// return true. A name of at most MaxLenOfDisplayName characters gives newValue "" and
		/// false. A longer name gives HmiTypeName, "_" and the number of tags loaded from the
		/// device's tag manager, so with 12 tags the suffix is "_12".
		/// </summary>
		bool ITextObjectTextContentCallback.EmptyTextContent(IHmiObject textObject, string languageName, string valueToValidate, ref string newValue ) {
			HmiTag obj = base.GetHmiObject( textObject.Parent.Id, true ) as HmiTag;
			if ( obj != null && textObject.Handle == obj.DisplayName ) {
				if ( HmiObjectConstants.InternalObjectName == obj.Name ) {
					return true;
				}
				if ( obj.Name.Length <= HmiTag.MaxLenOfDisplayName ) {
					newValue = "";
					return false;
				}
				int tagCount = 0;
				IList tags = DAHelper.LoadObjects( obj.Device.ManagerHost[TypeResolver.Tag] as IHmiObjectManagerDataAccess, null, true );
				if ( tags != null ) {
					tagCount = tags.Count;
				}
				newValue = obj.HmiTypeName + "_" + tagCount.ToString();
				return false;
			}
			return true;
		}

		public event HmiObjectEventHandler ChildrenRemovedEvent;

		public event HmiObjectEventHandler ChildCreatedEvent;

		public event HmiObjectEventHandler ChildDeletedEvent;

		public event HmiObjectEventHandler ChildChangedEvent;

		/// <summary>
		/// Only the display name text is limited; whitespace at either end is trimmed before its
		/// length is measured, and every other text is valid.
		/// </summary>
		bool ITextObjectValidateTextCallback.ValidateTextChange( IHmiObject textObject, string languageName, string textToValidate ) {
			bool result = true;
			HmiTag obj = base.GetHmiObject( textObject.Parent.Id, true ) as HmiTag;
			if( obj != null ) {
				if( textObject.Handle == obj.DisplayName ) {
					int maxLength = HmiTag.MaxLenOfDisplayName;
					result = textToValidate.Trim().Length <= maxLength;
				}
			}
			return result;
		}

		/// <summary>
		/// Never supplies a reason; invalidReason is always null.
		/// </summary>
		bool ITextObjectValidateTextCallback.IsValid( IHmiObject textObject, string languageName, string textToValidate, bool bReasonRequested, out MultiLanguageStringData invalidReason ) {
			invalidReason = null;
			return ((ITextObjectValidateTextCallback)this).ValidateTextChange(textObject, languageName, textToValidate);
		}

		/// <summary>
		/// Returns 0 for every text other than the display name.
		/// </summary>
		int ITextObjectValidateTextCallback.GetMaximumLength( IHmiObject textObject ) {
			HmiTag obj = base.GetHmiObject( textObject.Parent.Id, true ) as HmiTag;
			if( obj != null && textObject.Handle == obj.DisplayName ) {
				return HmiTag.MaxLenOfDisplayName;
			}
			return 0;
		}


		/// <summary>
		/// This method is called when one or more children are added to an object. 
		/// </summary>
		/// <param name="obj">The HmiObject to which the children are added.</param>
		public virtual void OnChildrenAdded( IHmiObject obj ) {
			// The sender and the event argument are both obj; nothing is raised for a null obj.
			if ( obj != null && this.ChildrenAddedEvent != null ) {
				ChildrenAddedEvent( obj, new HmiObjectEventArgs( obj ) );
			}
		}

		/// <summary>
		/// This method is called when one or more children are removed from an object. 
		/// </summary>
		/// <param name="obj">The HmiObject from which the children are removed.</param>
		public virtual void OnChildrenRemoved( IHmiObject obj ) {
			if ( obj != null && this.ChildrenRemovedEvent != null ) {
				ChildrenRemovedEvent( obj, new HmiObjectEventArgs( obj ) );
			}
		}

		/// <summary>
		/// This method is called when a child is created in an object, which
		/// allows certain child types like groups to be created. The passed child 
		/// could be something like an group or a renamed duplicate.
		/// </summary>
		/// <param name="obj">The HmiObject to which the child is added.</param>
		/// <param name="child">The child that is added to the parent object</param>
		public virtual void OnChildCreated( IHmiObject obj, IHmiObject child ) {
			// Unlike ChildrenAdded, the event argument carries the child while obj is the sender.
			if ( obj != null && this.ChildCreatedEvent != null ) {
				ChildCreatedEvent( obj, new HmiObjectEventArgs( child ) );
			}
		}

		/// <summary>
		/// This method is called when child which is not directly visible 
		/// (like a user group) is deleted.
		/// </summary>
		/// <param name="obj">The HmiObject from which the child is deleted.</param>
		/// <param name="child">The child that is deleted</param>
		public virtual void OnChildDeleted( IHmiObject obj, IHmiObject child ) {
			if ( obj != null && this.ChildDeletedEvent != null ) {
				ChildDeletedEvent( obj, new HmiObjectEventArgs( child ) );
			}
		}

		/// <summary>
		/// This method is called when the display names of child are
		/// changed.
		/// </summary>
		/// <param name="obj">The object whose child is changed.</param>
		public virtual void OnChildChanged( IHmiObject obj ) {
			if ( obj != null && this.ChildChangedEvent != null ) {
				ChildChangedEvent( obj, new HmiObjectEventArgs( obj ) );
			}
		}

		/// <summary>
		/// True only for a non-null object whose base object is IHmiTagInternal with core type
		/// Normal.
		/// </summary>
		static bool IsNoDummyProxy( IInternalHmiObject o ) {
			if( o != null ) {
				IHmiTagInternal ti = ((IHmiObject)o).BaseHmiObject as IHmiTagInternal;
				if( ti != null && ti.CoreType == TagCoreTypes.Normal ) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Works only for dummy proxies and returns null for any other tag. It keeps the source
		/// name, merges the child's init data and copies through the base. The address offset is
		/// then adjusted against the new parent tag, and the address is cleared when that
		/// adjustment fails or is not possible.
		/// </summary>
		private IHmiObject CopyHmiChild( IHmiTagInternal sourceTag, HmiObjectHandle parent, CopyOptions options, IDictionary initData, System.Guid id, ICopier copier ) {
			IHmiObject result = null;
			if( sourceTag != null && TagCoreTypes.DummyProxy == sourceTag.CoreType ) {
				string name = ((IHmiObject)sourceTag).Name;
				initData = sourceTag.MergeChildInitData( initData );
				result = base.CopyHmiObject( sourceTag as IHmiObject, parent, name, options, initData, id, copier );
				if( result != null ) {
					IHmiTag tag = parent.GetHmiBaseObject( Context ) as IHmiTag;
					IHmiTagInternal tagInternalToClone = result.BaseHmiObject as IHmiTagInternal;
					if( tag != null && tagInternalToClone != null ) {
						if( !tagInternalToClone.AdjustAddressOffset( tag ) ) {
							((IHmiTagBase)tagInternalToClone).Address = HmiObjectHandle.Empty;
						}
					}
				}
			}
			return result;
		}


		internal static Regex ArrayElementNamePattern {
			get {
				if( arrayElementNamePattern == null ) {
					// The pattern is anchored: the whole input must be one "name[digits]" run.
					// "A.B[3]" matches with arrayname "A.B", and "X[1][2]" does not match.
					arrayElementNamePattern = new Regex(@"^(?<arrayname>[^\[\]]+)\[(?<index>\d+)\]$");
				}
				return arrayElementNamePattern;
			}
		}
		static Regex arrayElementNamePattern = null;

		/// <summary>
		/// Accepts only a whole path of the form "&lt;name&gt;[&lt;index&gt;]", since the match is
		/// anchored. The index is read as an unsigned integer and only 0 to 4999 passes; "A[5000]"
		/// and an index too large for uint both return false with arrayName still set and
		/// arrayIndex -1 or the cast value.
		/// </summary>
		internal static bool ParseArrayElement( string path, out string arrayName, out int arrayIndex ) {
			arrayName = null;
			arrayIndex = -1;

			// Check for exact <arrayT_Tag>[<index>]
			Match match = ArrayElementNamePattern.Match( path );
			if( match.Success ) {
				arrayName = match.Result( "${arrayname}" );
				string index = match.Result( "${index}" );
				if( arrayName != null && index != null ) {
					uint parsedIndex;
					if( uint.TryParse( index, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out parsedIndex ) ) {
						// Values above int.MaxValue wrap to negative numbers in this cast and are
						// rejected by the range check below.
						arrayIndex = (int)parsedIndex;
						// Allow only indexes from 0 to 4999
						if( 0 <= arrayIndex && arrayIndex < 5000 ) {
							return true;
						}
					}
				}
			}

			return false;
		}
		/// <summary>
		/// Keys held back from base creation in CreateHmiObject and applied afterwards in this
		/// order; Connection comes first, so InternalDataType can use the connection it sets.
		/// </summary>
		internal static System.Collections.IList postInitProperties = new string[] { "Connection", "ArrayCount", "DataType", "InternalDataType",
			"Length", "LimitLowMessage", "LimitLowHighMessage", "LimitHighLowMessage", "LimitHighMessage",
            "Symbol"
        };

	}
}
