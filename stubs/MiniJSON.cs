// Sustituto de MiniJSON (no servido por ningún registro): solo Json.Deserialize, que deja el análisis a System.Text.Json y convierte el árbol.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace MiniJSON{
	public static class Json {

		// Devuelve Dictionary<string,object>, List<object>, string, long, double, bool o null; null si el JSON no es válido
		public static object Deserialize(string json){
			if(json==null){
				return null;
			}
			try{
				using(JsonDocument documento=JsonDocument.Parse(json)){
					return Convierte(documento.RootElement);
				}
			}catch(JsonException){
				return null;
			}catch(InvalidOperationException){
				//cadenas con UTF-16 no válido
				return null;
			}
		}

		//pasa un nodo del árbol a los tipos que da MiniJSON
		private static object Convierte(JsonElement nodo){
			switch(nodo.ValueKind){
				case JsonValueKind.Object:
					Dictionary<string,object> objeto=new Dictionary<string,object>();
					foreach(JsonProperty propiedad in nodo.EnumerateObject()){
						objeto[propiedad.Name]=Convierte(propiedad.Value);
					}
					return objeto;
				case JsonValueKind.Array:
					List<object> lista=new List<object>();
					foreach(JsonElement elemento in nodo.EnumerateArray()){
						lista.Add(Convierte(elemento));
					}
					return lista;
				case JsonValueKind.String:
					return nodo.GetString();
				case JsonValueKind.Number:
					//enteros como long, el resto como double
					long entero;
					if(nodo.TryGetInt64(out entero)){
						return entero;
					}
					return nodo.GetDouble();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				default:
					return null;
			}
		}
	}
}
