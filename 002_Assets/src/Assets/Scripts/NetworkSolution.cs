/*
 * Packs a remote call (target view id, sender player, method name, arguments and routing target)
 * into bytes with BinaryFormatter and unpacks it again. On the way out, NetworkPackage copies ids
 * as plain ints into a NetworkPackageStruct. It then swaps Unity structs and view or player
 * objects in the argument array for NetworkSerializator holder classes, tagging each slot with a
 * code in dataTypes. On the way in, the bytes are read through a binder that admits only the
 * package and holder types. The holders are then decoded by their codes, and the id, player and
 * target objects are rebuilt from the ints. NetworkSolution adds static client and server checks
 * that read either a Game Center player slot or Unity's Network flags.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using P31RestKit.Lib;

public class NetworkSolution : MonoBehaviourExt
{
	private NetworkSolutionView _NSView;

	/// <summary>
	/// In Game Center mode the role comes from the matched player slot, and slot 2 is the client.
	/// Any other mode defers to Unity's Network.isClient.
	/// </summary>
	public static bool isClient()
	{
		if (NetworkSolutionReference.multiplayerMode == MultiplayerMode.GameCenter)
			return NetworkSolutionMatching.playerSlot == 2;
		else
			return Network.isClient;
	}
	
	/// <summary>
	/// Counterpart of isClient: in Game Center mode slot 1 is the server, otherwise
	/// Network.isServer decides.
	/// </summary>
	public static bool isServer()
	{
		if (NetworkSolutionReference.multiplayerMode == MultiplayerMode.GameCenter)
			return NetworkSolutionMatching.playerSlot == 1;
		else
			return Network.isServer;
	}
	
	public NetworkSolutionView NSView {
		get{
			// Looks up the NetworkSolutionView component on the first read and keeps it. A value
			// given to the setter is returned with no lookup, and setting null makes the next read
			// look it up again.
			if (_NSView == null)
			{
				_NSView = GetComponent<NetworkSolutionView>();
			}
			return _NSView;
		}
		set{
			_NSView = value;
		}
	}

	/// <summary>
	/// CreateGame runs only when JoinGame reports failure. Both return false as written, so the
	/// result depends only on Network.isServer.
	/// </summary>
	public static bool CreateOrJoin(int level){
		if (JoinGame(level) == false)
			CreateGame(level);
		return (Network.isServer);
	}
	public static bool CreateGame(int level){
		return false;
	}
	public static bool JoinGame(int level){
		return false;
	}
}



/// <summary>
/// A view identity: a numeric id plus the player that owns it. The (id, player) constructor
/// rebuilds received ids, and the bool constructor allocates a fresh one.
/// </summary>
[Serializable]
public class NetworkSolutionViewID
{
	public int id;
	public NetworkSolutionPlayer player;

	public NetworkSolutionViewID(){}

	public NetworkSolutionViewID(int id, NetworkSolutionPlayer player){
		this.id = id; 
		this.player = player;
	}

	/// <summary>
	/// Takes a new id from NetworkSolutionMain.AllocateNetworkID, which advances a shared static
	/// counter, so each call uses up one id.
	/// </summary>
	public NetworkSolutionViewID(bool mainThread){
		onCreate(NetworkSolutionMain.AllocateNetworkID(), mainThread);
	}

	private void onCreate(int viewID, bool mainThread)
	{
		// Outside play mode the owner is a new player with id -1 rather than the live
		// currentPlayer; AllocateNetworkID also sets currentPlayer's id to -1 in that case.
		if (!Application.isPlaying)
    		player = new NetworkSolutionPlayer(-1);
    	else
    		player = NetworkSolutionMain.currentPlayer;

    	id = viewID;
	}

	public override string ToString ()
	{
		return string.Concat("ID: ", id, "; Player: ", player);
	}
}

/// <summary>
/// Wire form of one call. GetObjectData writes only the four ints, method, data and dataTypes. The
/// id, player and target fields are not written, and NetworkPackage rebuilds them from viewId,
/// viewPlayerId, playerId and targetInt after reading.
/// </summary>
[Serializable]
public class NetworkPackageStruct : ISerializable {
	public NetworkSolutionViewID id = null;
	public NetworkSolutionPlayer player = null;
	public int viewId = 0;
	public int viewPlayerId;
	public int playerId;
	public string method = string.Empty;
	public object[] data = null;
	/// <summary>
	/// Runs parallel to data: dataTypes[i] is the holder code for data[i] (2 Vector2, 3 Vector3, 4
	/// Vector4, 5 Quaternion, 6 Color, 7 view id, 8 player). A code of 0 marks a slot sent as it
	/// is.
	/// </summary>
	public uint[] dataTypes = null;
	public int targetInt = 0;
	public NSTargets target = 0;

	public NetworkPackageStruct(){}

	// Deserialization constructor.
	protected NetworkPackageStruct (SerializationInfo info, StreamingContext context) {
		if (info == null)	throw new ArgumentNullException("info");

		// The keys must match those written in GetObjectData; GetValue throws a
		// SerializationException when a key is missing.
		viewId = (int) info.GetValue("viewId", typeof(int));
		viewPlayerId = (int) info.GetValue("viewPlayerId", typeof(int));
		playerId = (int) info.GetValue("playerId", typeof(int));
		targetInt = (int) info.GetValue("targetInt", typeof(int));
		method = (string) info.GetValue("method", typeof(string));
		data = (object[]) info.GetValue("data", typeof(object[]));
		dataTypes = (uint[]) info.GetValue("dataTypes", typeof(uint[]));
	}

	public virtual void GetObjectData (SerializationInfo info, StreamingContext context) {
		if (info == null)	throw new ArgumentNullException("info");

		info.AddValue("viewId", viewId);
		info.AddValue("viewPlayerId", viewPlayerId);
		info.AddValue("playerId", playerId);
		info.AddValue("targetInt", targetInt);
		info.AddValue("method", method);
		info.AddValue("data", data);
		info.AddValue("dataTypes", dataTypes);
	}
}

public class NetworkPackage {

	private NetworkPackageStruct package;
	public byte[] packedData;

	/// <summary>
	/// id, id.player, player and data must all be non-null, because their members are read directly
	/// and serializeData walks data.
	/// </summary>
	public NetworkPackage(NetworkSolutionViewID id, NSTargets target, NetworkSolutionPlayer player, string method, object[] data){
		package = new NetworkPackageStruct();
		package.viewId = id.id;
		package.viewPlayerId = id.player.id;
		package.playerId = player.id;
		package.method = method;
		package.data = data;
		package.target = target;
		package.targetInt = NetworkSolutionReference.convertTargetToInt(target);

		// Runs after data is assigned and rewrites its slots in place. The struct holds the
		// caller's own array, so that array is changed too.
		serializeData();
	}

	/// <summary>
	/// Receiving path: deserialize the bytes, decode the holders by their codes, then rebuild the
	/// object fields that the wire form omits.
	/// </summary>
	public NetworkPackage(byte[] data){
		MemoryStream memStream = new MemoryStream(data);
		BinaryFormatter binForm = new BinaryFormatter();
		// The binder limits which types the formatter may create from these bytes; an unlisted
		// type ends the read with a SerializationException.
		binForm.Binder = new PackageBinder();
		package = (NetworkPackageStruct) binForm.Deserialize(memStream);

		// Touches only data and dataTypes, so it may run before the id, player and target fields
		// below are rebuilt.
		unserializeData();

		package.player 	= new NetworkSolutionPlayer(package.playerId);
		package.id		= new NetworkSolutionViewID(package.viewId, new NetworkSolutionPlayer(package.viewPlayerId));
		package.target     = NetworkSolutionReference.convertTargetFromInt(package.targetInt);
	}

	public NetworkPackageStruct getData(){
		return package;
	}

	public byte[] ToByteArray() {
			MemoryStream memStream = new MemoryStream();
			BinaryFormatter binForm = new BinaryFormatter();
			binForm.Serialize(memStream, package);
			return memStream.GetBuffer();
	}

	// A received package is read into the types a package carries only: NetworkPackageStruct and the argument
	// holders of NetworkSerializator (numbers, strings and their arrays need no type); any other type is refused.
	class PackageBinder : SerializationBinder {
		/// <summary>
		/// The assembly name is ignored and the type is looked up only in the package's own
		/// assembly. For example, NetworkSerializator.SVector3 passes as a nested holder, while a
		/// type from another assembly resolves to null and is refused.
		/// </summary>
		public override Type BindToType(string assemblyName, string typeName){
			Type type = typeof(NetworkPackageStruct).Assembly.GetType(typeName);
			if (type != null && (type == typeof(NetworkPackageStruct) || type.DeclaringType == typeof(NetworkSerializator))) return type;
			throw new SerializationException("Not a network package type: " + typeName);
		}
	}

	/// <summary>
	/// Walks data and dataTypes in step. A slot with code 2 to 8 is cast to its holder and replaced
	/// by the decoded value, and any other code leaves the slot as received. A holder that does not
	/// fit its code makes the cast throw, and a null slot only advances the index.
	/// </summary>
	void unserializeData()
	{
		NetworkPackageStruct thisPack = package;
		int index = 0;
		foreach (object subData in thisPack.data)
		{
			if (subData == null) index++;
			else
			{

				if (thisPack.dataTypes[index] == 2) thisPack.data[index] = NetworkSerializator.DecodeVector2((NetworkSerializator.SVector2) subData);
				if (thisPack.dataTypes[index] == 3) thisPack.data[index] = NetworkSerializator.DecodeVector3((NetworkSerializator.SVector3) subData);
				if (thisPack.dataTypes[index] == 4) thisPack.data[index] = NetworkSerializator.DecodeVector4((NetworkSerializator.SVector4) subData);
				if (thisPack.dataTypes[index] == 5) thisPack.data[index] = NetworkSerializator.DecodeQuaternion((NetworkSerializator.SQuaternion) subData);
				if (thisPack.dataTypes[index] == 6) thisPack.data[index] = NetworkSerializator.DecodeColor((NetworkSerializator.SColor) subData);
				if (thisPack.dataTypes[index] == 7) thisPack.data[index] = NetworkSerializator.DecodeNetViewId((NetworkSerializator.SNetViewID) subData);
				if (thisPack.dataTypes[index] == 8) thisPack.data[index] = NetworkSerializator.DecodeNetPlayer((NetworkSerializator.SNetPlayer) subData);

				index++;
			}
		}
	}

	/// <summary>
	/// Allocates dataTypes sized to data, so every code starts at 0, and data must not be null.
	/// Each non-null argument whose exact runtime type is one of the seven listed gets its code and
	/// is replaced by a holder. For example, {Vector3(1,2,3), 5, null} becomes {SVector3(1,2,3), 5,
	/// null} with dataTypes {3,0,0}. The test is type equality, so subclasses of the view id or
	/// player classes stay unconverted with code 0.
	/// </summary>
	void serializeData()
	{
		NetworkPackageStruct thisPack = package;
		thisPack.dataTypes = new uint[thisPack.data.Length];
		int index = 0;
		foreach (object subData in thisPack.data)
		{
			if (subData == null) index++;
			else
			{
				if (subData.GetType() == typeof(Vector2)) {thisPack.dataTypes[index] = 2; thisPack.data[index] = NetworkSerializator.EncodeVector2((Vector2) subData);}
				if (subData.GetType() == typeof(Vector3)) {thisPack.dataTypes[index] = 3; thisPack.data[index] = NetworkSerializator.EncodeVector3((Vector3) subData); }
				if (subData.GetType() == typeof(Vector4)) {thisPack.dataTypes[index] = 4; thisPack.data[index] = NetworkSerializator.EncodeVector4((Vector4) subData);}
				if (subData.GetType() == typeof(Quaternion)) {thisPack.dataTypes[index] = 5; thisPack.data[index] = NetworkSerializator.EncodeQuaternion((Quaternion) subData);}
				if (subData.GetType() == typeof(Color)) {thisPack.dataTypes[index] = 6; thisPack.data[index] = NetworkSerializator.EncodeColor((Color) subData);}
				if (subData.GetType() == typeof(NetworkSolutionViewID)) {thisPack.dataTypes[index] = 7; thisPack.data[index] = NetworkSerializator.EncodeNetViewId((NetworkSolutionViewID) subData);}
				if (subData.GetType() == typeof(NetworkSolutionPlayer)) {thisPack.dataTypes[index] = 8; thisPack.data[index] = NetworkSerializator.EncodeNetPlayer((NetworkSolutionPlayer) subData);}

				index++;
			}
		}
	}
}


/// <summary>
/// Serializable holders for the Unity structs and the view and player classes, plus Encode and
/// Decode pairs. Each holder writes and reads its fields under fixed names, so the sending and
/// receiving sides must use the same names.
/// </summary>
public class NetworkSerializator{

	///////////////
	// CONSTRUCT //
	///////////////
	[Serializable]
	public class SNetPlayer : ISerializable {
		public int id;
		
		public SNetPlayer(){}
		// Deserialization constructor.
		protected SNetPlayer (SerializationInfo info, StreamingContext context) {
			if (info == null)	throw new ArgumentNullException("info");
			id = (int) info.GetValue("id", typeof(int));
		}
		public override string ToString ()
		{
			return string.Concat("SNetPlayer: ", id, string.Empty);
		}
		public virtual void GetObjectData (SerializationInfo info, StreamingContext context) {
			if (info == null)	throw new ArgumentNullException("info");
			info.AddValue("id", id);
		}
	}

	[Serializable]
	public class SNetViewID : ISerializable {

		public int id;
		public int playerId;
		
		public SNetViewID(){}
		// Deserialization constructor.
		protected SNetViewID (SerializationInfo info, StreamingContext context) {
			if (info == null)	throw new ArgumentNullException("info");
			id = (int) info.GetValue("id", typeof(int));
			playerId = (int) info.GetValue("playerId", typeof(int));
		}
		public override string ToString ()
		{
			return string.Concat("SNetViewID: ", id,"; ", playerId);
		}
		public virtual void GetObjectData (SerializationInfo info, StreamingContext context) {
			if (info == null)	throw new ArgumentNullException("info");
			info.AddValue("id", id);
			info.AddValue("playerId", playerId);
		}
	}

	[Serializable]
	public class SVector2 : ISerializable {
		public float x;
		public float y;

		public SVector2(float x, float y){
			this.x = x; this.y = y;
		}

		public SVector2(){}

		// Deserialization constructor.
		protected SVector2 (SerializationInfo info, StreamingContext context) {
			if (info == null)	throw new ArgumentNullException("info");
			x = (float) info.GetValue("x", typeof(float));
			y = (float) info.GetValue("y", typeof(float));
		}

		public override string ToString ()
		{
			return string.Concat("SVector2: ", x,"; ", y);
		}

		public virtual void GetObjectData (SerializationInfo info, StreamingContext context) {
			if (info == null)	throw new ArgumentNullException("info");
			info.AddValue("x", x);
			info.AddValue("y", y);
		}
	}

	[Serializable]
	public class SVector3 : ISerializable {
		public float x;
		public float y;
		public float z;

		public SVector3(float x, float y, float z){
			this.x = x; this.y = y; this.z = z;
		}

		public SVector3(){}

		// Deserialization constructor.
		protected SVector3 (SerializationInfo info, StreamingContext context) {
			if (info == null)	throw new ArgumentNullException("info");
			x = (float) info.GetValue("x", typeof(float));
			y = (float) info.GetValue("y", typeof(float));
			z = (float) info.GetValue("z", typeof(float));
		}

		public override string ToString ()
		{
			return string.Concat("SVector3: ", x,"; ", y,"; ", z);
		}

		public virtual void GetObjectData (SerializationInfo info, StreamingContext context) {
			if (info == null)	throw new ArgumentNullException("info");
			info.AddValue("x", x);
			info.AddValue("y", y);
			info.AddValue("z", z);
		}
	}

	[Serializable]
	public class SVector4 : ISerializable {
		public float x;
		public float y;
		public float z;
		public float w;

		public SVector4(float x, float y, float z, float w){
			this.x = x; this.y = y; this.z = z; this.w = w;
		}

		public SVector4(){}

		// Deserialization constructor.
		protected SVector4 (SerializationInfo info, StreamingContext context) {
			if (info == null)	throw new ArgumentNullException("info");
			x = (float) info.GetValue("x", typeof(float));
			y = (float) info.GetValue("y", typeof(float));
			z = (float) info.GetValue("z", typeof(float));
			w = (float) info.GetValue("w", typeof(float));
		}

		public override string ToString ()
		{
			return string.Concat("SVector4: ", x,"; ", y,"; ", z,"; ", w);
		}

		public virtual void GetObjectData (SerializationInfo info, StreamingContext context) {
			if (info == null)	throw new ArgumentNullException("info");
			info.AddValue("x", x);
			info.AddValue("y", y);
			info.AddValue("z", z);
			info.AddValue("w", w);
		}
	}

	[Serializable]
	public class SQuaternion : ISerializable {
		public float x;
		public float y;
		public float z;
		public float w;

		public SQuaternion(float x, float y, float z, float w){
			this.x = x; this.y = y; this.z = z; this.w = w;
		}

		public SQuaternion(){}

		// Deserialization constructor.
		protected SQuaternion (SerializationInfo info, StreamingContext context) {
			if (info == null)	throw new ArgumentNullException("info");
			x = (float) info.GetValue("x", typeof(float));
			y = (float) info.GetValue("y", typeof(float));
			z = (float) info.GetValue("z", typeof(float));
			w = (float) info.GetValue("w", typeof(float));
		}

		public override string ToString ()
		{
			return string.Concat("SQuaternion: ", x,"; ", y,"; ", z,"; ", w);
		}

		public virtual void GetObjectData (SerializationInfo info, StreamingContext context) {
			if (info == null)	throw new ArgumentNullException("info");
			info.AddValue("x", x);
			info.AddValue("y", y);
			info.AddValue("z", z);
			info.AddValue("w", w);
		}
	}
	
	/// <summary>
	/// Fields are declared a, r, g, b, but the constructor and ToString both use the order r, g, b,
	/// a.
	/// </summary>
	[Serializable]
	public class SColor : ISerializable {
		public float a;
		public float r;
		public float g;
		public float b;

		public SColor(float r, float g, float b, float a){
			this.a = a; this.r = r; this.g = g; this.b = b;
		}
		
		public SColor(){}
		
		// Deserialization constructor.
		protected SColor (SerializationInfo info, StreamingContext context) {
			if (info == null)	throw new ArgumentNullException("info");
			a = (float) info.GetValue("a", typeof(float));
			r = (float) info.GetValue("r", typeof(float));
			g = (float) info.GetValue("g", typeof(float));
			b = (float) info.GetValue("b", typeof(float));
		}

		public override string ToString ()
		{
			return string.Concat("SColor: ", r,"; ", g,"; ", b,"; ", a);
		}

		public virtual void GetObjectData (SerializationInfo info, StreamingContext context) {
			if (info == null)	throw new ArgumentNullException("info");
			info.AddValue("a", a);
			info.AddValue("r", r);
			info.AddValue("g", g);
			info.AddValue("b", b);
		}
	}

	//////////////
	// ENCODERS //
	//////////////
	public static SVector2 EncodeVector2(Vector2 inObject)
	{
		return new SVector2{
			x = inObject.x,
			y = inObject.y,
		};
	}
	public static SVector3 EncodeVector3(Vector3 inObject)
	{
		return new SVector3{
			x = inObject.x,
			y = inObject.y,
			z = inObject.z,
		};
	}
	public static SVector4 EncodeVector4(Vector4 inObject)
	{
		return new SVector4{
			x = inObject.x,
			y = inObject.y,
			z = inObject.z,
			w = inObject.w,
		};
	}
	public static SQuaternion EncodeQuaternion(Quaternion inObject)
	{
		return new SQuaternion{
			x = inObject.x,
			y = inObject.y,
			z = inObject.z,
			w = inObject.w,
		};
	}
	public static SColor EncodeColor(Color inObject)
	{
		return new SColor{
			r = inObject.r,
			g = inObject.g,
			b = inObject.b,
			a = inObject.a,
		};
	}
	/// <summary>
	/// Flattens the owner to its id, so inObject.player must be non-null.
	/// </summary>
	public static SNetViewID EncodeNetViewId(NetworkSolutionViewID inObject)
	{
		return new SNetViewID{
			id = inObject.id,
			playerId = inObject.player.id,
		};
	}
	public static SNetPlayer EncodeNetPlayer(NetworkSolutionPlayer inObject)
	{
		return new SNetPlayer{
			id = inObject.id,
		};
	}

	//////////////
	// DECODERS //
	//////////////
	public static Vector2 DecodeVector2(SVector2 inObject)
	{
		return new Vector2(inObject.x, inObject.y);
	}
	public static Vector3 DecodeVector3(SVector3 inObject)
	{
		return new Vector3(inObject.x, inObject.y, inObject.z);
	}
	public static Vector4 DecodeVector4(SVector4 inObject)
	{
		return new Vector4(inObject.x, inObject.y, inObject.z, inObject.w);
	}
	public static Quaternion DecodeQuaternion(SQuaternion inObject)
	{
		return new Quaternion(inObject.x, inObject.y, inObject.z, inObject.w);
	}
	public static Color DecodeColor(SColor inObject)
	{
		return new Color(inObject.r, inObject.g, inObject.b, inObject.a);
	}
	/// <summary>
	/// Only the ids cross the wire, so the owner is rebuilt as a new player object from playerId
	/// alone.
	/// </summary>
	public static NetworkSolutionViewID DecodeNetViewId(SNetViewID inObject)
	{
		return new NetworkSolutionViewID(inObject.id, new NetworkSolutionPlayer(inObject.playerId));
	}
	public static NetworkSolutionPlayer DecodeNetPlayer(SNetPlayer inObject)
	{
		return new NetworkSolutionPlayer(inObject.id);
	}

}
