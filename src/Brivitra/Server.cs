/*
 * Talks to a web server through Unity WWW requests run as coroutines, and reports each outcome
 * through callback fields rather than return values. The public methods only start coroutines, so
 * callers assign the matching callback first and then wait for it. Results pass through static
 * Global fields: authentication writes Global.user_id, and the team lookup, match creation and
 * score saving all read it, so authentication has to finish before those calls. Score saving
 * chains two requests, first fetching a token and then sending a SHA1-signed score.
 */
using UnityEngine;
using System.Collections;
using System;
using MiniJSON;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace Brivitra{
	public class Server : MonoBehaviour {

		/// <summary>
		/// These callbacks fire when a request finishes; the int one gets a team number from 1 to 4
		/// or -1, and the string one gets a match id.
		/// </summary>
		public Accion onInternetTested;
		public AccionInt onUsuarioEquipo;
		public AccionBool onUsuarioAutentificado;
		public AccionString onPartidaObtenida;
		public Boolean internet_disponible;

		/// <summary>
		/// True while an internet test is pending; whichever of the request and timeout coroutines
		/// finishes first clears it, so the other one then does nothing.
		/// </summary>
		private bool internet_testing;
		private bool partida_getting;
		private string usuario_usuario;
		private string usuario_password;
		private bool usuario_testing;
		
		void Start () {
			SetupServer();
		}

		void SetupServer(){
			internet_disponible=false;
			internet_testing=false;
			partida_getting=false;
		}
		/// <summary>
		/// Races TestInternetTimeout: both wait the same one-second delay, so the request
		/// effectively has Global.internet_test_timeout seconds before the timeout wins.
		/// </summary>
		IEnumerator TestInternetReal(){
			//await por test delay de un segundo
			yield return new WaitForSeconds(1);
			//peticion de comprobacion de servidor
			WWW peticion = new WWW(@Uri.EscapeUriString(Global.internet_test_ruta));
			yield return peticion;
			
			//guardando el resultado
			if(internet_testing){
				// Stopping by name works only because TestInternet started both coroutines with
				// their string names; StopCoroutine(string) does not stop coroutines started from
				// an IEnumerator.
				StopCoroutine("TestInternetTimeout");
				if(peticion.error!=null){
					internet_disponible=false;
					internet_testing=false;
				}else{
					internet_disponible = true;
					internet_testing=false;
				}
				
				//lanzando accion
				if(onInternetTested!=null){
					onInternetTested();
				}
			}
		}
		IEnumerator TestInternetTimeout(){
			//await por test delay de un segundo
			yield return new WaitForSeconds(1);
			//await por el maximo del timeout
			yield return new WaitForSeconds(Global.internet_test_timeout);
			// With a timeout of 5, a reply arriving more than 6 seconds after the start is
			// ignored, the request coroutine is stopped and the test is reported as failed.
			if(internet_testing){
				StopCoroutine("TestInternetReal");
				internet_disponible=false;
				internet_testing=false;
				
				//lanzando accion
				if(onInternetTested!=null){
					onInternetTested();
				}
			}
		}
		/// <summary>
		/// The server answers with a SHA1 hex digest rather than a team number, so the client
		/// recomputes the digest for every team and matches it. The URL uses Global.user_id, so
		/// authentication must have run first.
		/// </summary>
		IEnumerator GetUsuarioEquipoReal(string hash_id){
			//peticion de comprobacion de servidor
			WWW peticion = new WWW(@Uri.EscapeUriString(Global.server_peticiones_base+"team/"+Global.user_id));
			yield return peticion;
			
			//guardando el resultado
			if(peticion.error!=null){

				if(onUsuarioEquipo!=null){
					onUsuarioEquipo(-1);//error
				}

			}else{
				
		        var resultado = Json.Deserialize(peticion.text) as IDictionary;
				if(resultado["response"]==null){
					onUsuarioEquipo(-1);//error
				}else{
					//generando un hash id del jugador para cada equipo y comparándolo con el que ha dado el server
					System.Security.Cryptography.SHA1 sha1=System.Security.Cryptography.SHA1.Create();
			        ASCIIEncoding encoding=new ASCIIEncoding();
			        byte[] stream=null;
			        StringBuilder sb=new StringBuilder();
			        // Slot 0 stays null, so only slots 1 to 4, the team numbers, can match a
			        // response.
			        string[] hashes_equipos=new string[5];
			        
					// Each digest is SHA1 over hash_array[0], the user id and a team word, written
					// as two lowercase hex digits per byte, which gives 40 characters.
					string stream_lista=Global.hash_array[0].ToString()+Global.user_id+"leche";
					stream=sha1.ComputeHash(encoding.GetBytes(stream_lista));
			        for (int i=0;i<stream.Length;i++){
			            sb.AppendFormat("{0:x2}", stream[i]);
			        }
			        hashes_equipos[1]=sb.ToString();
					sb=new StringBuilder();
					
					stream_lista=Global.hash_array[0].ToString()+Global.user_id+"cacao";
					stream=sha1.ComputeHash(encoding.GetBytes(stream_lista));
			        for (int i=0;i<stream.Length;i++){
			            sb.AppendFormat("{0:x2}", stream[i]);
			        }
			        hashes_equipos[2]=sb.ToString();
					sb=new StringBuilder();
					
					stream_lista=Global.hash_array[0].ToString()+Global.user_id+"avellanas";
					stream=sha1.ComputeHash(encoding.GetBytes(stream_lista));
			        for (int i=0;i<stream.Length;i++){
			            sb.AppendFormat("{0:x2}", stream[i]);
			        }
			        hashes_equipos[3]=sb.ToString();
					sb=new StringBuilder();
					
					stream_lista=Global.hash_array[0].ToString()+Global.user_id+"azucar";
					stream=sha1.ComputeHash(encoding.GetBytes(stream_lista));
			        for (int i=0;i<stream.Length;i++){
			            sb.AppendFormat("{0:x2}", stream[i]);
			        }
			        hashes_equipos[4]=sb.ToString();
			        
			        
			        
			        
			        // These are four independent ifs; because the four hashed inputs differ, at
			        // most one of them is expected to match.
			        if(resultado["response"].ToString() == hashes_equipos[1].ToString()){
						//es de leche, lo comunico
						onUsuarioEquipo(1);
						Console.Log("LECHE!");
					}
					if(resultado["response"].ToString() == hashes_equipos[2].ToString()){
						//es de cacao, lo comunico
						onUsuarioEquipo(2);
						Console.Log("CACAO!");
					}
					if(resultado["response"].ToString() == hashes_equipos[3].ToString()){
						onUsuarioEquipo(3);
						Console.Log("AVELLANAS!");
					}
					if(resultado["response"].ToString() == hashes_equipos[4].ToString()){
						onUsuarioEquipo(4);
						Console.Log("AZUCAR!");
					}
					// When no slot matched, -1 is reported; if any check above matched, its team
					// has already been reported.
					if(Array.IndexOf(hashes_equipos, resultado["response"].ToString()) == -1){
						onUsuarioEquipo(-1);//error
					}

				}
			}
		}
		/// <summary>
		/// User and password travel as one path segment joined by '|', and each is escaped as data,
		/// so a '|' or '/' inside them cannot split the segment.
		/// </summary>
		IEnumerator AutentificaUsuarioReal(){
			//await por test delay
			yield return new WaitForSeconds(1);
			//peticion de comprobacion de servidor
			WWW peticion = new WWW(@Uri.EscapeUriString(Global.server_peticiones_auth)+Uri.EscapeDataString(usuario_usuario)+"|"+Uri.EscapeDataString(usuario_password));
			yield return peticion;
			
			//guardando el resultado
			if(usuario_testing){
				if(peticion.error!=null){
					//lanzando accion
					if(onUsuarioAutentificado!=null){
						onUsuarioAutentificado(false);
					}
					
				}else{
			        var resultado = Json.Deserialize(peticion.text) as IDictionary;
					
					string response = resultado["response"].ToString();
					
					// A rejection comes back as the string -1; otherwise response is a JSON array
					// of ids.
					if(response=="-1"){
						//lanzando accion
						if(onUsuarioAutentificado!=null){
							onUsuarioAutentificado(false);
						}
					}else{
						
						//sacando el user id
						int dia = DateTime.Now.Day;
						// The id is picked by day of month modulo 7, so on day 15 it is element 1.
						// The array therefore needs at least seven entries.
						int resto = dia%7;
						List<System.Object> resultados = (List<System.Object>)resultado["response"];
						string user_id=resultados[resto].ToString();
						Global.user_id = user_id;
						
						//lanzando accion
						if(onUsuarioAutentificado!=null){
							onUsuarioAutentificado(true);
						}
						
					}
				}
			}	
		}
		/// <summary>
		/// Creates a match for the current user, game and team. If the request fails, the callback
		/// still fires, but with string.Empty instead of an id.
		/// </summary>
		IEnumerator GetPartidaReal(){
			string partida_id = string.Empty;
			
			string url_final=@Uri.EscapeUriString(Global.server_peticiones_base+"new/"+Global.user_id+"|"+Global.game_id+"|"+Jugador.CadenaEquipo(Global.user_equipo));
			
			//realizando la peticion
			WWW peticion = new WWW(url_final);
			yield return peticion;
			
			if(peticion.error!=null){
				Console.Log("Error: "+peticion.error);
			}else{
				var resultado = Json.Deserialize(peticion.text) as IDictionary;
				partida_id = resultado["transaction"].ToString();
			}
			
			if(onPartidaObtenida!=null){
				onPartidaObtenida(partida_id);
			}
		}
		/// <summary>
		/// First step of saving a score: fetches a per-match token. If this request fails, no score
		/// is sent.
		/// </summary>
		IEnumerator SavePuntuacionReal(){
			//conseguimos el token necesario para crear el hash de puntuacion
			string url_final=@Uri.EscapeUriString(Global.server_peticiones_base+"get/"+Global.partida+"|"+Global.game_id);
			WWW peticion = new WWW(url_final);
			yield return peticion;
			if(peticion.error!=null){
				Console.Log("Error: "+peticion.error);
			}else{
				var resultado = Json.Deserialize(peticion.text) as IDictionary;
				string puntuacion_token = resultado["token"].ToString();
				StartCoroutine(SavePuntuacionFinal(puntuacion_token));
			}
		}
		/// <summary>
		/// The hash covers hash_array[0], the token, the points, a hash_array entry chosen by match
		/// id modulo 10, and the team string. For example, match id 1234 picks hash_array[4].
		/// int.Parse throws if Global.partida is not numeric.
		/// </summary>
		IEnumerator SavePuntuacionFinal(string token){
			//creando el hash a partir del token
			int id=int.Parse(Global.partida);
			int resto=id%10;
	        SHA1 sha1=SHA1.Create();
	        ASCIIEncoding encoding=new ASCIIEncoding();
	        byte[] stream=null;
	        StringBuilder sb=new StringBuilder();

			string stream_lista=Global.hash_array[0].ToString()+token+Global.puntos.ToString()+Global.hash_array[resto].ToString()+Jugador.CadenaEquipo(Global.user_equipo);
			stream=sha1.ComputeHash(encoding.GetBytes(stream_lista));
	        for (int i=0;i<stream.Length;i++){
	            sb.AppendFormat("{0:x2}", stream[i]);
	        }
	        string hash_puntuacion = sb.ToString();
			
			//creando la url de peticion
			string url_final=@Uri.EscapeUriString(Global.server_peticiones_base+"save/"+Global.puntos.ToString()+"|"+Global.partida.ToString()+"|"+hash_puntuacion+"|"+Global.developer_key+"|"+Global.disposivo+"|"+Global.resultado);
			
			//realizando la peticion
			WWW peticion = new WWW(url_final);
			yield return peticion;
			if(peticion.error!=null){
				Console.Log("Error: "+peticion.error);
			}else{
				var resultado = Json.Deserialize(peticion.text) as IDictionary;
				Console.Log(resultado);
			}
		}
		
		
		
		//Indica a la clase Server que debe comprobar la conecxion a internet. Esta llamada es asincrona, y cuando se conoce el resultado se lanza onInternetTested()
		public void TestInternet(){
			// Without a listener the test is not started at all. Both coroutines are started by
			// name so that each one can stop the other.
			if(onInternetTested!=null){
				internet_testing=true;
				StartCoroutine("TestInternetReal");
				StartCoroutine("TestInternetTimeout");
			}
		}
		
		public void GetUsuarioEquipo(string hash_id){
			StartCoroutine(GetUsuarioEquipoReal(hash_id));
		}
		
		/// <summary>
		/// The coroutine takes no parameters and reads the credentials from these fields.
		/// </summary>
		public void AutentificaUsuario(string usuario, string password){
			usuario_testing=true;
			usuario_usuario=usuario;
			usuario_password=password;
			StartCoroutine("AutentificaUsuarioReal");
		}
		
		public void GetPartida(){
			StartCoroutine(GetPartidaReal());
		}
		
		/// <summary>
		/// Only starts the token request; the actual save follows in SavePuntuacionFinal once the
		/// token arrives.
		/// </summary>
		public void SavePuntuacion(){
			StartCoroutine(SavePuntuacionReal());
		}
	};
}
