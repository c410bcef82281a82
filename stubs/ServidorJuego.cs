// Sustituto del servidor HTTP del juego (el real no se puede conseguir): atiende en localhost las peticiones de Brivitra.Server.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace Sustitutos{
	public class ServidorJuego : IDisposable {

		private HttpListener listener;
		private Thread hilo;
		private volatile bool cerrado;
		private string ruta_test, ruta_base, ruta_auth;
		private int[] hash_array;
		//cada usuario como {usuario, password, id, equipo}
		private List<string[]> usuarios=new List<string[]>();
		//equipo y token de cada partida
		private Dictionary<int,string> partida_equipo=new Dictionary<int,string>();
		private Dictionary<int,string> partida_token=new Dictionary<int,string>();
		private int ultima_partida=0;

		public ServidorJuego(string internet_test_ruta, string server_peticiones_base, string server_peticiones_auth, int[] hash_array, string fichero_usuarios){
			//las tres direcciones comparten la raíz http://localhost:PUERTO/, se reparte por la ruta
			Uri test=new Uri(internet_test_ruta);
			ruta_test=test.AbsolutePath;
			ruta_base=new Uri(server_peticiones_base).AbsolutePath;
			ruta_auth=new Uri(server_peticiones_auth).AbsolutePath;
			this.hash_array=hash_array;
			foreach(string linea in File.ReadAllLines(fichero_usuarios)){
				string[] campos=linea.Trim().Split('|');
				if(!linea.StartsWith("#") && campos.Length==4){
					usuarios.Add(campos);
				}
			}
			listener=new HttpListener();
			listener.Prefixes.Add(test.GetLeftPart(UriPartial.Authority)+"/");
		}

		//empieza a escuchar en un hilo de fondo
		public void Inicia(){
			listener.Start();
			hilo=new Thread(Escucha);
			hilo.IsBackground=true;
			hilo.Start();
		}

		public void Dispose(){
			cerrado=true;
			listener.Close();
			hilo?.Join(1000);
		}

		//atiende las peticiones de una en una hasta que se cierra el listener
		private void Escucha(){
			while(!cerrado){
				try{
					Atiende(listener.GetContext());
				}catch(Exception e){
					if(!cerrado){
						Console.Error.WriteLine("Servidor: "+e.Message);
					}
				}
			}
		}

		//responde una petición según su ruta; null es un 404
		private void Atiende(HttpListenerContext contexto){
			string ruta=contexto.Request.RawUrl;
			object respuesta=null;
			if(ruta==ruta_test){
				respuesta=new { response="ok" };
			}else if(ruta.StartsWith(ruta_auth)){
				respuesta=Autentifica(Datos(ruta, ruta_auth, 2));
			}else if(ruta.StartsWith(ruta_base+"team/")){
				respuesta=Equipo(Datos(ruta, ruta_base+"team/", 1)[0]);
			}else if(ruta.StartsWith(ruta_base+"new/")){
				respuesta=NuevaPartida(Datos(ruta, ruta_base+"new/", 3));
			}else if(ruta.StartsWith(ruta_base+"get/")){
				respuesta=Token(Datos(ruta, ruta_base+"get/", 2));
			}else if(ruta.StartsWith(ruta_base+"save/")){
				respuesta=Guarda(Datos(ruta, ruta_base+"save/", 6));
			}
			HttpListenerResponse salida=contexto.Response;
			if(respuesta==null){
				salida.StatusCode=404;
			}else{
				byte[] cuerpo=Encoding.UTF8.GetBytes(JsonSerializer.Serialize(respuesta));
				salida.ContentType="application/json";
				salida.ContentLength64=cuerpo.Length;
				salida.OutputStream.Write(cuerpo, 0, cuerpo.Length);
			}
			salida.Close();
		}

		//lo que sigue al prefijo, desescapado y partido por '|'
		private static string[] Datos(string ruta, string prefijo, int campos){
			return Uri.UnescapeDataString(ruta.Substring(prefijo.Length)).Split('|', campos);
		}

		//usuario|password: el id del usuario siete veces, o "-1"
		private object Autentifica(string[] datos){
			foreach(string[] usuario in usuarios){
				if(datos.Length==2 && usuario[0]==datos[0] && usuario[1]==datos[1]){
					string[] ids=new string[7];
					Array.Fill(ids, usuario[2]);
					return new { response=ids };
				}
			}
			return new { response="-1" };
		}

		//user_id: hash del equipo del usuario, como lo calcula Server.GetUsuarioEquipoReal
		private object Equipo(string user_id){
			foreach(string[] usuario in usuarios){
				if(usuario[2]==user_id){
					return new { response=Sha1(hash_array[0].ToString()+user_id+usuario[3]) };
				}
			}
			return new { response=(string)null };
		}

		//user_id|game_id|equipo: número de la partida nueva
		private object NuevaPartida(string[] datos){
			if(datos.Length!=3){
				return null;
			}
			ultima_partida++;
			partida_equipo[ultima_partida]=datos[2];
			return new { transaction=ultima_partida };
		}

		//partida|game_id: token nuevo para firmar la puntuación de esa partida
		private object Token(string[] datos){
			if(datos.Length!=2 || !int.TryParse(datos[0], out int partida) || !partida_equipo.ContainsKey(partida)){
				return null;
			}
			partida_token[partida]=Guid.NewGuid().ToString("N");
			return new { token=partida_token[partida] };
		}

		//puntos|partida|hash|developer_key|dispositivo|resultado: comprueba el hash de Server.SavePuntuacionFinal
		private object Guarda(string[] datos){
			if(datos.Length!=6){
				return null;
			}
			if(!int.TryParse(datos[1], out int partida) || !partida_token.TryGetValue(partida, out string token)
				|| Sha1(hash_array[0].ToString()+token+datos[0]+hash_array[partida%10].ToString()+partida_equipo[partida])!=datos[2]){
				return new { response="-1" };
			}
			Console.WriteLine("Servidor: guardada la partida "+partida+": "+datos[0]+" puntos, "+datos[5]+" ("+partida_equipo[partida]+")");
			return new { response="ok" };
		}

		//SHA-1 en hexadecimal con minúsculas de los bytes ASCII del texto
		private static string Sha1(string texto){
			StringBuilder sb=new StringBuilder();
			foreach(byte b in SHA1.HashData(Encoding.ASCII.GetBytes(texto))){
				sb.AppendFormat("{0:x2}", b);
			}
			return sb.ToString();
		}
	}
}
