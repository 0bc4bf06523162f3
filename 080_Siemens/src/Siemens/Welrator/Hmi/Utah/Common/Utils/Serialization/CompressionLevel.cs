namespace Siemens.Welrator.Hmi.Utah.Common.Utils.Serialization
{
	/// <summary>
	/// How strongly serialized data are compressed: not at all (Default), fast, or as small as
	/// possible.
	/// </summary>
	public enum CompressionLevel
	{
		Default = 0,
		Fastest = 1,
		Smallest = 2
	}
}
