/*
 * Serializes an avatar's chosen parts to a JSON object and answers whether a given part currently
 * has a given id or color. AvatarCurrentData holds a body string plus one AvatarComponentData per
 * part slot. GetJsonData walks the slots in a fixed order and emits only those that are set, while
 * HasId and HasColor dispatch on AvatarComponentType to the matching slot. Every slot field must
 * hold an object before any of these methods runs, since each reads the slot's members directly.
 */
using System.Text;

using UnityEngine;


/// <summary>
/// Marked serializable so Unity can store the public fields when this type is used as a field of a
/// serialized object.
/// </summary>
[System.Serializable]
public class AvatarCurrentData
{
	/// <summary>
	/// Body is a plain string rather than a component record, so it is written and compared as one
	/// value with no separate id, color or path.
	/// </summary>
	public string body;
	public AvatarComponentData eyes;
	public AvatarComponentData hair;
	public AvatarComponentData nose;
	public AvatarComponentData mouth;
	public AvatarComponentData beard;
	public AvatarComponentData eyebrows;
	public AvatarComponentData top;
	public AvatarComponentData bottom;
	public AvatarComponentData shoes;
	public AvatarComponentData glasses;
	public AvatarComponentData necklaces;
	public AvatarComponentData dresses;
	public AvatarComponentData overtop;
	public AvatarComponentData hat;
	public AvatarComponentData handbags;


	/// <summary>
	/// Builds the JSON with LitJson into a StringBuilder and returns the text. Body appears only
	/// when non-empty, and a part appears only when its id is non-empty, as a nested object of id,
	/// color and path in that order; color and path are written even when they are empty. With only
	/// body and hair set, the result has the shape
	/// {"body":...,"hair":{"id":...,"color":...,"path":...}}, and with nothing set it is {}.
	/// </summary>
	public string GetJsonData()
	{
		StringBuilder stringBuilder = new StringBuilder();
		LitJson.JsonWriter jsonWriter = new LitJson.JsonWriter(stringBuilder);
		
		// Every property written below lands inside this outer object, which is closed only after
		// the last slot.
		jsonWriter.WriteObjectStart();
		
		if(!string.IsNullOrEmpty(body))
		{
			jsonWriter.WritePropertyName("body");
			jsonWriter.Write(body);
		}


		// The same block repeats for each slot with only the field and property name changing; a
		// slot whose id is an empty string counts as unworn and is left out entirely.
		if(!string.IsNullOrEmpty(eyes.id))
		{
			jsonWriter.WritePropertyName("eyes");
			jsonWriter.WriteObjectStart();
			jsonWriter.WritePropertyName("id");
			jsonWriter.Write(eyes.id);
			jsonWriter.WritePropertyName("color");
			jsonWriter.Write(eyes.color);
			jsonWriter.WritePropertyName("path");
			jsonWriter.Write(eyes.path);
			jsonWriter.WriteObjectEnd();
		}


		if(!string.IsNullOrEmpty(hair.id))
		{
			jsonWriter.WritePropertyName("hair");
			jsonWriter.WriteObjectStart();
			jsonWriter.WritePropertyName("id");
			jsonWriter.Write(hair.id);
			jsonWriter.WritePropertyName("color");
			jsonWriter.Write(hair.color);
			jsonWriter.WritePropertyName("path");
			jsonWriter.Write(hair.path);
			jsonWriter.WriteObjectEnd();
		}


		if(!string.IsNullOrEmpty(nose.id))
		{
			jsonWriter.WritePropertyName("nose");
			jsonWriter.WriteObjectStart();
			jsonWriter.WritePropertyName("id");
			jsonWriter.Write(nose.id);
			jsonWriter.WritePropertyName("color");
			jsonWriter.Write(nose.color);
			jsonWriter.WritePropertyName("path");
			jsonWriter.Write(nose.path);
			jsonWriter.WriteObjectEnd();
		}


		if(!string.IsNullOrEmpty(mouth.id))
		{
			jsonWriter.WritePropertyName("mouth");
			jsonWriter.WriteObjectStart();
			jsonWriter.WritePropertyName("id");
			jsonWriter.Write(mouth.id);
			jsonWriter.WritePropertyName("color");
			jsonWriter.Write(mouth.color);
			jsonWriter.WritePropertyName("path");
			jsonWriter.Write(mouth.path);
			jsonWriter.WriteObjectEnd();
		}


		if(!string.IsNullOrEmpty(beard.id))
		{
			jsonWriter.WritePropertyName("beard");
			jsonWriter.WriteObjectStart();
			jsonWriter.WritePropertyName("id");
			jsonWriter.Write(beard.id);
			jsonWriter.WritePropertyName("color");
			jsonWriter.Write(beard.color);
			jsonWriter.WritePropertyName("path");
			jsonWriter.Write(beard.path);
			jsonWriter.WriteObjectEnd();
		}


		if(!string.IsNullOrEmpty(eyebrows.id))
		{
			jsonWriter.WritePropertyName("eyebrows");
			jsonWriter.WriteObjectStart();
			jsonWriter.WritePropertyName("id");
			jsonWriter.Write(eyebrows.id);
			jsonWriter.WritePropertyName("color");
			jsonWriter.Write(eyebrows.color);
			jsonWriter.WritePropertyName("path");
			jsonWriter.Write(eyebrows.path);
			jsonWriter.WriteObjectEnd();
		}


		if(!string.IsNullOrEmpty(top.id))
		{
			jsonWriter.WritePropertyName("top");
			jsonWriter.WriteObjectStart();
			jsonWriter.WritePropertyName("id");
			jsonWriter.Write(top.id);
			jsonWriter.WritePropertyName("color");
			jsonWriter.Write(top.color);
			jsonWriter.WritePropertyName("path");
			jsonWriter.Write(top.path);
			jsonWriter.WriteObjectEnd();
		}


		if(!string.IsNullOrEmpty(bottom.id))
		{
			jsonWriter.WritePropertyName("bottom");
			jsonWriter.WriteObjectStart();
			jsonWriter.WritePropertyName("id");
			jsonWriter.Write(bottom.id);
			jsonWriter.WritePropertyName("color");
			jsonWriter.Write(bottom.color);
			jsonWriter.WritePropertyName("path");
			jsonWriter.Write(bottom.path);
			jsonWriter.WriteObjectEnd();
		}


		if(!string.IsNullOrEmpty(shoes.id))
		{
			jsonWriter.WritePropertyName("shoes");
			jsonWriter.WriteObjectStart();
			jsonWriter.WritePropertyName("id");
			jsonWriter.Write(shoes.id);
			jsonWriter.WritePropertyName("color");
			jsonWriter.Write(shoes.color);
			jsonWriter.WritePropertyName("path");
			jsonWriter.Write(shoes.path);
			jsonWriter.WriteObjectEnd();
		}


		if(!string.IsNullOrEmpty(glasses.id))
		{
			jsonWriter.WritePropertyName("glasses");
			jsonWriter.WriteObjectStart();
			jsonWriter.WritePropertyName("id");
			jsonWriter.Write(glasses.id);
			jsonWriter.WritePropertyName("color");
			jsonWriter.Write(glasses.color);
			jsonWriter.WritePropertyName("path");
			jsonWriter.Write(glasses.path);
			jsonWriter.WriteObjectEnd();
		}


		if(!string.IsNullOrEmpty(necklaces.id))
		{
			jsonWriter.WritePropertyName("necklaces");
			jsonWriter.WriteObjectStart();
			jsonWriter.WritePropertyName("id");
			jsonWriter.Write(necklaces.id);
			jsonWriter.WritePropertyName("color");
			jsonWriter.Write(necklaces.color);
			jsonWriter.WritePropertyName("path");
			jsonWriter.Write(necklaces.path);
			jsonWriter.WriteObjectEnd();
		}


		if(!string.IsNullOrEmpty(dresses.id))
		{
			jsonWriter.WritePropertyName("dresses");
			jsonWriter.WriteObjectStart();
			jsonWriter.WritePropertyName("id");
			jsonWriter.Write(dresses.id);
			jsonWriter.WritePropertyName("color");
			jsonWriter.Write(dresses.color);
			jsonWriter.WritePropertyName("path");
			jsonWriter.Write(dresses.path);
			jsonWriter.WriteObjectEnd();
		}


		if(!string.IsNullOrEmpty(overtop.id))
		{
			jsonWriter.WritePropertyName("overtop");
			jsonWriter.WriteObjectStart();
			jsonWriter.WritePropertyName("id");
			jsonWriter.Write(overtop.id);
			jsonWriter.WritePropertyName("color");
			jsonWriter.Write(overtop.color);
			jsonWriter.WritePropertyName("path");
			jsonWriter.Write(overtop.path);
			jsonWriter.WriteObjectEnd();
		}


		if(!string.IsNullOrEmpty(hat.id))
		{
			jsonWriter.WritePropertyName("hat");
			jsonWriter.WriteObjectStart();
			jsonWriter.WritePropertyName("id");
			jsonWriter.Write(hat.id);
			jsonWriter.WritePropertyName("color");
			jsonWriter.Write(hat.color);
			jsonWriter.WritePropertyName("path");
			jsonWriter.Write(hat.path);
			jsonWriter.WriteObjectEnd();
		}


		if(!string.IsNullOrEmpty(handbags.id))
		{
			jsonWriter.WritePropertyName("handbags");
			jsonWriter.WriteObjectStart();
			jsonWriter.WritePropertyName("id");
			jsonWriter.Write(handbags.id);
			jsonWriter.WritePropertyName("color");
			jsonWriter.Write(handbags.color);
			jsonWriter.WritePropertyName("path");
			jsonWriter.Write(handbags.path);
			jsonWriter.WriteObjectEnd();
		}

		// The text in the StringBuilder is a complete JSON object only after this closing call.
		jsonWriter.WriteObjectEnd();

		return stringBuilder.ToString();
	}


	/// <summary>
	/// Returns whether the slot for the given type holds the given id, using case-sensitive ordinal
	/// string equality. For body the id argument is ignored, and the result is simply whether body
	/// is non-empty. A type not listed in the switch falls through to false.
	/// </summary>
	public bool HasId(AvatarComponentType type, string id)
	{
		switch(type)
		{
		case AvatarComponentType.body:
			return !string.IsNullOrEmpty (body);
		case AvatarComponentType.eyes:
			// A null id argument just yields false; the stored id is the receiver, and the
			// empty-string default in AvatarComponentData keeps it non-null for unset slots.
			return eyes.id.Equals(id);
		case AvatarComponentType.hair:
			return hair.id.Equals(id);
		case AvatarComponentType.nose:
			return nose.id.Equals(id);
		case AvatarComponentType.mouth:
			return mouth.id.Equals(id);
		case AvatarComponentType.beard:
			return beard.id.Equals(id);
		case AvatarComponentType.eyebrows:
			return eyebrows.id.Equals(id);
		case AvatarComponentType.top:
			return top.id.Equals(id);
		case AvatarComponentType.bottom:
			return bottom.id.Equals(id);
		case AvatarComponentType.shoes:
			return shoes.id.Equals(id);
		case AvatarComponentType.glasses:
			return glasses.id.Equals(id);
		case AvatarComponentType.necklaces:
			return necklaces.id.Equals(id);
		case AvatarComponentType.dresses:
			return dresses.id.Equals(id);
		case AvatarComponentType.overtop:
			return overtop.id.Equals(id);
		case AvatarComponentType.hat:
			return hat.id.Equals(id);
		case AvatarComponentType.handbags:
			return handbags.id.Equals(id);
		}

		return false;
	}


	
	/// <summary>
	/// Mirrors HasId for colors. Body has no separate color, so the body string itself is compared
	/// with the color argument; body has no default value, so it must be set before this case is
	/// reached. Unknown types return false.
	/// </summary>
	public bool HasColor(AvatarComponentType type, string color)
	{
		switch(type)
		{
		case AvatarComponentType.body:
			return body.Equals(color);
		case AvatarComponentType.eyes:
			return eyes.color.Equals(color);
		case AvatarComponentType.hair:
			return hair.color.Equals(color);
		case AvatarComponentType.nose:
			return nose.color.Equals(color);
		case AvatarComponentType.mouth:
			return mouth.color.Equals(color);
		case AvatarComponentType.beard:
			return beard.color.Equals(color);
		case AvatarComponentType.eyebrows:
			return eyebrows.color.Equals(color);
		case AvatarComponentType.top:
			return top.color.Equals(color);
		case AvatarComponentType.bottom:
			return bottom.color.Equals(color);
		case AvatarComponentType.shoes:
			return shoes.color.Equals(color);
		case AvatarComponentType.glasses:
			return glasses.color.Equals(color);
		case AvatarComponentType.necklaces:
			return necklaces.color.Equals(color);
		case AvatarComponentType.dresses:
			return dresses.color.Equals(color);
		case AvatarComponentType.overtop:
			return overtop.color.Equals(color);
		case AvatarComponentType.hat:
			return hat.color.Equals(color);
		case AvatarComponentType.handbags:
			return handbags.color.Equals(color);
		}
		
		return false;
	}
}


/// <summary>
/// One worn part, described by an identifier, a color string and a path.
/// </summary>
[System.Serializable]
public class AvatarComponentData
{
	/// <summary>
	/// Id and color start as empty strings rather than null, so a fresh slot counts as unset in
	/// GetJsonData and gives a non-null receiver for the Equals calls in HasId and HasColor.
	/// </summary>
	public string id = string.Empty;
	public string color = string.Empty;
	/// <summary>
	/// Path has no default and, in this class, is only written to JSON, never compared.
	/// </summary>
	public string path;
}
