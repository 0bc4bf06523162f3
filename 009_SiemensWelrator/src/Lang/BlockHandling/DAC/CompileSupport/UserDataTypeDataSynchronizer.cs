/*
 * Saves a compiled user data type's binary data by handing the given list of byte arrays to the
 * result store in one call.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.Lang.BlockHandling.DACPrivate.CompileSupport;

namespace Siemens.Welrator.Lang.BlockHandling.DAC.CompileSupport{internal class UserDataTypeDataSynchronizer:IUserDataTypeCompileResultSynchronizer{public void Synchronize(List<byte[]> omspData,IPlusLoadableEntityCompileResultStore udtCompileResultStore){WriteDataToLoadableBinary(omspData,udtCompileResultStore);}
/// <summary>
/// The list goes to the store as a whole, with no copying or checking in between.
/// </summary>
private static void WriteDataToLoadableBinary(List<byte[]> omspData,IPlusLoadableEntityCompileResultStore udtCompileResultStore){// persist the omsp-data
udtCompileResultStore.SetOmspData(omspData);}}}
