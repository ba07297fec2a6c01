/*
 * Packs on/off flags into one ulong that protobuf-net serializes as member 1.
 */
using ProtoBuf;
namespace Game
{
/// <summary>
/// 64位标记集合
/// </summary>
[ProtoContract]
public struct Int64Flag
{
[ProtoMember(1)]
public ulong mValue;

public bool this[int index]
{get
{
	// Indexes 64 and up read as false, and writes to them are dropped.
	if (index >= 64) return false;
	return (mValue & ((ulong)1 << index))!=0;}
set{
	if (index >= 64) return;
if (value) {this.mValue |= (ulong)1 << index;}else{	
	// Clearing ANDs with the inverted mask, e.g. index 3 clears bit value 8.
	this.mValue &= ~((ulong)1 << index);
}}}

/// <summary>
/// 是否为空
/// </summary>
public bool empoty
{
	get{return mValue==0;}
}


/// <summary>
/// 创建一个空标记
/// </summary>
public static Int64Flag make()
{
	
	return Int64Flag.make(false);
	}
/// <summary>
/// 创建标记
/// </summary>
/// <param name="initValues">是否初始化全部值</param>
public static Int64Flag make(bool initValues)
{
	Int64Flag newFlag;
	if (initValues){
	newFlag.mValue=0xFFFFFFFFFFFFFFFF;}
	else{
		newFlag.mValue=0;
	}
	return newFlag;
}
}
}
