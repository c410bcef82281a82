using UnityEngine;
using System.Collections;

public class Jugador : MonoBehaviour {

	private Juego juego;
	private tk2dAnimatedSprite animacion;
	private tk2dSprite circulo_controlado;
	private tk2dSprite circulo_objetivo;

	public static class Estados
	{
		public const int ATACANDO = 1;
		public const int DEFENDIENDO = 2;
		public const int MUERTO = 3;
		public const int MUERTO_HACIA_CASTIGO = 4;
		public const int COGIENDO = 5;
		public const int CASTIGADO = 6;
		public const int BUSCANDO_BALON = 7;
		public const int SALVADO_HACIA_JUEGO = 8;
		public const int TIRANDO = 9;
	}

	public static class Personajes
	{
		public const int LECHE = 1;
		public const int CACAO = 2;
		public const int AVELLANAS = 3;
		public const int AZUCAR = 4;
	}

	public static Vector2[] Posiciones = {
		new Vector2(-582, -209),
		new Vector2(-343, 43),
		new Vector2(-363, -445)
	};

	void Start () 
	{
		SetupJugador();
	}
	
	void Update () 
	{
		//Serializacion para el orden y poder gestionar mejor las colisiones en Zona3
		this.transform.position = new Vector3(this.transform.position.x, this.transform.position.y, this.transform.position.y);

		//IA
		ia_intervalo += Time.deltaTime;
		// The tick fires once ia_intervalo reaches 1 second. Only 1 is subtracted at the end of
		// Update, so leftover time carries over and ticks average one per second.
		if (ia_intervalo >= 1.0f) {
			ia_tick = true;
		}

		//Control manual
		if(controlado && !juego.en_pausa)
		{
			movimiento.x = 0;
			movimiento.y =0;

			if(estado == Estados.ATACANDO || estado == Estados.DEFENDIENDO)
			{
				if(Input.GetKey(KeyCode.RightArrow)) movimiento.x += 1;
				if(Input.GetKey(KeyCode.LeftArrow)) movimiento.x -= 1;
				if(Input.GetKey(KeyCode.UpArrow)) movimiento.y += 1;
				if(Input.GetKey(KeyCode.DownArrow)) movimiento.y -= 1;

				// Active on-screen controls replace the arrow-key result entirely.
				if(juego.controles_moviles.activos) movimiento = juego.controles_moviles.input_joystick;

				if(Input.GetKey(KeyCode.Z) || juego.controles_moviles.input_boton_a)
				{
					if(posesion)
					{
						PasarACompanero();
					}
					else
					{
						PararBalon();
					}
				}
				if(Input.GetKey(KeyCode.X) || juego.controles_moviles.input_boton_b)
				{
					TirarAObjetivo();
				}
			}

			if(estado == Estados.CASTIGADO)
			{
				if(Input.GetKey(KeyCode.UpArrow)) movimiento.y += 1;
				if(Input.GetKey(KeyCode.DownArrow)) movimiento.y -= 1;

				if(juego.controles_moviles.activos) movimiento.y = juego.controles_moviles.input_joystick.y;

				if(Input.GetKey(KeyCode.X) || juego.controles_moviles.input_boton_b)
				{
					TirarAObjetivo();
					//Cambia al controlado a uno no castigado nada mas apretar
					if(juego.BuscaCompaneroCercano(id, false) != -1)
					{
						juego.CambiaControlado(juego.BuscaCompaneroCercano(id, false));
					}
				}

				//Limitar movimiento fuera del rectangulo
				if(this.transform.position.y > 120 && movimiento.y > 0) movimiento.y = 0;
				if(this.transform.position.y < -543 && movimiento.y < 0) movimiento.y = 0;
			}
		}

		if(!juego.en_pausa)
		{
			//Movimientos
			if(movimiento.x != 0 || movimiento.y != 0)
			{
				// Each axis is applied and checked separately, so a move blocked on x can still
				// slide along y.
				Vector3 tempPos = this.transform.position; //Guarda la anterior posicion por si sale de la pista

				// Team 2 moves at 80% of team 1's speed.
				float factor_velocidad = equipo == 1 ? 1 : 0.8f;

				if(movimiento.x != 0)
				{
					this.transform.Translate(Vector3.right * movimiento.x * velocidad.x * Time.deltaTime * factor_velocidad);
				}

				// The x step is undone for a free, non-searching player outside zone 4. It is also
				// undone in zone 4 once team 1 reaches x >= 0 or team 2 reaches x <= 0 (the other
				// half). A penalised player in CASTIGADO is held to zone 3. A player looking for
				// the ball is never blocked.
				if(!castigado && !buscando_balon && zona != 4 
				   || !castigado && !buscando_balon && zona == 4 && equipo == 1 && this.transform.position.x >= 0
				   || !castigado && !buscando_balon && zona == 4 && equipo == 2 && this.transform.position.x <= 0
				   || castigado && !buscando_balon && zona != 3 && estado == Estados.CASTIGADO
				   ) //Limite de movimiento
				{
					this.transform.position = tempPos; //Vuelve a la posicion anterior
				}
				else
				{
					// The accepted x position becomes the rollback point for the y step.
					tempPos = this.transform.position; //Guarda la anterior posicion por si sale de la pista
				}

				if(movimiento.y != 0)
				{
					this.transform.Translate(Vector3.up* movimiento.y * velocidad.y * Time.deltaTime * factor_velocidad);
				}

				// Only free, non-searching players outside zone 4 lose their y step. The y bounds
				// for penalised players are the checks just above.
				if(zona != 4 && !castigado && !buscando_balon)
				{
					this.transform.position = tempPos; //Vuelve a la posicion anterior
				}
			}
		}

		//Castigado
		if(castigado && controlado)
		{
			// Pins a controlled penalised player to the penalty line x = (2470 - y) / 2.2, the
			// same line PuntoCastigo uses. For example, y = 50 gives x = 1100 and y = -500 gives x
			// = 1350, so up/down input slides the player along that slanted line.
			this.transform.position = new Vector3((2470 - this.transform.position.y)/2.2f, this.transform.position.y, this.transform.position.y);
		}
		
		//Corriendo a un destino especifico si lo hay
		if(correr_a_destino.x != 9999 && correr_a_destino.y != 9999 && !controlado) //Hay destino que no es el clasico
		{
			//Solo para los que van a la posicion
			if(movimiento.x != 0 || movimiento.y != 0)
			{
				// Arrival is detected when the distance stops shrinking, so the player stops one
				// frame after the closest point. Detener resets distancia_ultima to 9999 so the
				// first frame of a new run always records.
				float distancia_actual = Brivitra.Calcula.Distancia(this.gameObject, correr_a_destino);
				if(distancia_ultima > distancia_actual)
				{
					distancia_ultima = distancia_actual;
				}
				else //Empieza a alejarse, ha llegado a si que se para
				{
					Detener();
				}
			}
		}

		//Colisiones para coger y salvar balon
		if(!juego.en_pausa && !juego.balon.posesion && juego.balon.controlable
		   && Brivitra.Calcula.Distancia(this.gameObject, juego.balon.gameObject) < 55) //Cerca del balon
		{
			// Catchable cases: a throw from the other team, a ball coming off a pile for this team
			// that this player did not release, a dropped ball, or a moving ball while this player
			// is sent to fetch it.
			if(juego.balon.estado == Juego.BalonProps.Estados.SALIENDO_DE_JUGADOR && juego.balon.equipo_accion != equipo 
			|| juego.balon.estado == Juego.BalonProps.Estados.SALIENDO_DE_MONTON && juego.balon.equipo_accion == equipo
			   && juego.balon.jugador_accion != id || juego.balon.estado == Juego.BalonProps.Estados.CAIDO 
			   || juego.balon.estado == Juego.BalonProps.Estados.MOVIENDOSE && buscando_balon) //Si es para este equipo con salvacion posterior
			{
				if(juego.balon.estado == Juego.BalonProps.Estados.SALIENDO_DE_JUGADOR) //Remate
				{
					// An AI player catches with probability factor_evasion. The user catches only
					// if Z was pressed within the last 0.4 s (parar_balon); otherwise the hit
					// counts.
					if(!controlado && Random.value <= factor_evasion || controlado && parar_balon)
					{
						estado = Estados.COGIENDO;
						Sonidos.Coger();
						juego.balon.estado = Juego.BalonProps.Estados.QUIETO;
						animacion.Play(animacion.GetClipIdByName("Coge"));

						juego.balon.id_objetivo = -1;
						juego.balon.accion_de_salvacion = false;
						juego.balon.accion_de_victoria = false;

						Detener();

						// accion_para_set is raised by a penalised thrower on match point.
						// Catching that throw cancels it and ends the set here.
						if(juego.accion_para_set)
						{
							juego.accion_para_set = false;
							juego.FinSet(); //No hay set, que sigue el juego
						}

						if(!controlado && equipo == 1) //Change player
						{
							juego.CambiaControlado(id);
						}
					}
					else //Gana el equipo contrario el set
					{
						Sonidos.Muerto();
						estado = Estados.MUERTO;
						juego.balon.estado = Juego.BalonProps.Estados.MUERTO;
						animacion.Play(animacion.GetClipIdByName("Muere"));

						juego.balon.id_objetivo = -1;
						// A hit from a penalised thrower frees that thrower.
						if(juego.balon.accion_de_salvacion)
						{
							juego.Salvar(juego.balon.jugador_accion);
						}
						juego.balon.accion_de_salvacion = false;
						juego.balon.accion_de_victoria = false;

						// When the user's player is hit, control moves to the nearest teammate, if
						// any.
						if(controlado) //Change player
						{
							controlado = false;
							int index = juego.BuscaCompaneroCercano(id, false);
							if(index != -1)
							{
								juego.jugador[index].controlado = true;
							}
						}

						Detener();

						// The set-deciding throw connected, so the flag is only cleared and play
						// continues.
						if(juego.accion_para_set) //No hay set, que sigue el juego
						{
							juego.accion_para_set = false;
							Brivitra.Console.Log("SIGUE EL SET! MUERTO!");
						}
					}
				}
				else if(juego.balon.estado == Juego.BalonProps.Estados.SALIENDO_DE_MONTON) //Salvacion de juego
				{
					juego.balon.estado = Juego.BalonProps.Estados.QUIETO;
					estado = Estados.COGIENDO;
					animacion.Play(animacion.GetClipIdByName("Coge"));
				}
				else
				{
					juego.balon.estado = Juego.BalonProps.Estados.QUIETO;
				}
				
				// The first catch during a serve puts the game in play.
				if(juego.estado == Juego.Estados.SACANDO) //Cambio de estado en caso de estar sacando
				{
					juego.estado = Juego.Estados.EN_JUEGO;
				}

				// Ownership changes only after all state updates above, so posesion already
				// reflects this player for the rest of the frame.
				juego.balon.NuevaPosesion(id);
			}
		}

		//Animaciones
		if(estado == Estados.ATACANDO || estado == Estados.DEFENDIENDO || estado == Estados.CASTIGADO || estado == Estados.MUERTO_HACIA_CASTIGO || estado == Estados.BUSCANDO_BALON || estado == Estados.SALVADO_HACIA_JUEGO) //Con balon y sin balon
		{
			if(posesion)
			{
				if(movimiento.x != 0 || movimiento.y != 0)
				{
					if(!animacion.IsPlaying(animacion.GetClipByName("CorriendoPosesion")))
					{
						animacion.Play(animacion.GetClipIdByName("CorriendoPosesion"));
					}
				}
				if(movimiento.x == 0 && movimiento.y == 0)
				{
					if(!animacion.IsPlaying(animacion.GetClipByName("EsperandoPosesion")))
					{
						animacion.Play(animacion.GetClipIdByName("EsperandoPosesion"));
					}
				}
			}
			else
			{
				if(movimiento.x != 0 || movimiento.y != 0)
				{
					if(!animacion.IsPlaying(animacion.GetClipByName("Corriendo")))
					{
						animacion.Play(animacion.GetClipIdByName("Corriendo"));
					}
				}
				if(movimiento.x == 0 && movimiento.y == 0)
				{
					if(!animacion.IsPlaying(animacion.GetClipByName("Esperando")))
					{
						animacion.Play(animacion.GetClipIdByName("Esperando"));
					}
				}
			}
		}

		//Vuelta del estado BUSCANDO_BALON
		if(estado == Estados.BUSCANDO_BALON)
		{
			// A fetcher with the ball runs back to punto_retorno and resumes once within 35 units.
			if(posesion && movimiento.x == 0 && movimiento.y == 0)
			{
				if(Brivitra.Calcula.Distancia(this.gameObject, punto_retorno) > 35)
				{
					CorrerA(punto_retorno);
				}
				else
				{
					buscando_balon = false;
					estado = Estados.ATACANDO;
					if(castigado)
					{
						estado = Estados.CASTIGADO;
					}
					// Control taken away while fetching is given back to the player stored in
					// ultimo_controlado.
					if(juego.ultimo_controlado != -1)
					{
						juego.jugador[juego.ultimo_controlado].controlado = true;
						juego.ultimo_controlado = -1;
					}
					if(equipo == 1 && !castigado) //Change player
					{
						juego.CambiaControlado(id);
					}
					if(juego.estado == Juego.Estados.EN_PAUSA_COMPENSANDO_VOLEIBOL)
					{
						juego.estado = Juego.Estados.EN_JUEGO;
					}
				}
			}
			
			// Without the ball, the run toward the ball is re-aimed each time the player stops, so
			// a ball that moves is still followed.
			if(!posesion && movimiento.x == 0 && movimiento.y == 0) //Movimiento recto hacia el balon por si es volado
			{
				CorrerA(new Vector2(juego.balon.transform.position.x, juego.balon.transform.position.y));
			}
		}

		//Que se pare el destino en el caso de estar corriendo al punto de castigo
		if(estado == Estados.MUERTO_HACIA_CASTIGO && movimiento.x == 0 && movimiento.y == 0 && posesion)
		{
			estado = Estados.CASTIGADO;

			if(equipo == 1) //Change player
			{
				juego.CambiaControlado(id);
			}
		}

		//Llegada tras ser salvado
		if(estado == Estados.SALVADO_HACIA_JUEGO && movimiento.x == 0 && movimiento.y == 0)
		{
			// Control returns only if this player held it when freed (see Salvar).
			if(juego.ultimo_controlado == id)
			{
				juego.ultimo_controlado = -1;
				controlado = true;
			}

			estado = Estados.DEFENDIENDO;
			castigado = false;
		}

		//Animacion finalizada, el momento en que llega al destino de castigo desde la muerte
		if(estado == Estados.MUERTO && !animacion.IsPlaying(animacion.GetClipByName("Muere")))
		{
			castigado = true;
			estado = Estados.MUERTO_HACIA_CASTIGO;
			juego.balon.estado = Juego.BalonProps.Estados.QUIETO;

			Vector2 destino = PuntoCastigo();
			CorrerA(destino);
		}

		//Animacion finalizada, del estado COGIENDO a ATACANDO
		if(estado == Estados.COGIENDO && !animacion.IsPlaying(animacion.GetClipByName("Coge")))
		{
			estado = Estados.ATACANDO;
		}
		
		//Cambio de orientacion segun el movimiento
		if(movimiento.x > 0)
		{
			if(this.transform.localScale.x < 0)
			{
				this.transform.localScale = new Vector3(1,1,1);
			}
		}
		if(movimiento.x < 0)
		{
			if(this.transform.localScale.x > 0)
			{
				this.transform.localScale = new Vector3(-1,1,1);
			}
		}
		//Cuando esta parado mira hacia el balon
		if(movimiento.x == 0 && movimiento.y == 0)
		{
			if(juego.balon.transform.position.x < this.transform.position.x)
			{
				if(this.transform.localScale.x != -1)
				{
					this.transform.localScale = new Vector3(-1,1,1);
				}
			}
			else
			{
				if(this.transform.localScale.x != 1)
				{
					this.transform.localScale = new Vector3(1,1,1);
				}
			}
			// Dead and throwing players face the other half: left side faces right, right side
			// faces left.
			if(estado == Estados.MUERTO) //Orientacion a su campo si esta en estado MUERTO
			{
				float direccion = this.transform.position.x < 0 ? 1 : -1;
				this.transform.localScale = new Vector3(direccion,1,1);
			}
			if(estado == Estados.TIRANDO) //Orientacion a su campo si esta en estado TIRANDO
			{
				float direccion = this.transform.position.x < 0 ? 1 : -1;
				this.transform.localScale = new Vector3(direccion,1,1);
			}
		}
		// Penalised players always face across the court, whatever their movement.
		if(estado == Estados.CASTIGADO)
		{
			float direccion = this.transform.position.x < 0 ? 1 : -1; //Cambio si estado es CASTIGADO
			this.transform.localScale = new Vector3(direccion,1,1);
		}

		//Tema pausa, animaciones paradas
		if(juego.en_pausa)
		{
			// Sprite animation is stopped during pause and restarted afterwards.
			if(animacion.Playing == true)
			{
				animacion.Stop();
			}
		}
		else
		{
			if(animacion.Playing == false)
			{
				animacion.Play();
			}
		}

		//BUSCAR OBJETIVO CUANDO SE TIENE EL BALON, SIEMPRE QUE SEA EL TICK
		if(posesion) {
			// The target is re-chosen each AI tick, or at once if none is set.
			if(ia_tick || juego.balon.id_objetivo == -1) {
				juego.balon.id_objetivo = juego.JugadorObjetivo(id);
			}
		}

		////// IA DECISIONES A TOMAR O NO SEGUN SUS ESTADOS CADA VEZ QUE PASE EL INTERVALO DE TIEMPO
		if(ia_tick) {

			//TIRAR A OBJETIVO (SIN CONTROL POR EL BALON)
			if(posesion && !controlado && juego.balon.id_objetivo != -1 && estado == Estados.ATACANDO) {
				TirarAObjetivo();
			}

			//ESPERANDO JUGANDO CASTIGADO SOLAMENTE: TIRAR A OBJETIVO O BUSCAR PUNTO DE CASTIGO
			if(posesion && estado == Estados.CASTIGADO && movimiento.x == 0 && movimiento.y == 0 && !controlado) {
				// A penalised AI with the ball either walks to a new point on the line or throws,
				// 50/50.
				float factor_de_destino_de_castigo = 0.5f;
				if(Random.value < factor_de_destino_de_castigo) {
					Vector2 punto_de_castigo = PuntoCastigo();
					CorrerA(punto_de_castigo);
				} else {
					TirarAObjetivo();
				}
			}

			//MOVIMIENTO ALEATORIO CUANDO ESTÁ DEFENDIENDO ---------------------------

			if(!posesion && !controlado && !castigado && !buscando_balon && juego.estado == Juego.Estados.EN_JUEGO && Random.value < factor_evasion) {

				if(estado == Estados.ATACANDO || estado == Estados.DEFENDIENDO) {

					if(movimiento.x == 0 && movimiento.y == 0) {

						if(equipo == 1) { //*** EQUIPO 1
							//Punto aleatorio
							Vector2 punto = new Vector2(0,0);
							if(juego.equipo_posesion == -1) { //NADIE TIENE EL BALON
								// Points are drawn again until the zones map shows blue (team 1's
								// own field) there. The rectangle must contain blue, or this loop
								// does not end.
								punto = new Vector2(Random.Range(-120, -1100), Random.Range(80, -520));
								//Control punto seguro
								Color color_zona =  Brivitra.Calcula.Zona(punto, juego.zonas, 2);
								while(!(color_zona.r == 0 && color_zona.g == 0 && color_zona.b == 1)) //Mientras no sea de su campo sigue buscando
								{
									punto = new Vector2(Random.Range(-120, -1100), Random.Range(80, -520));
									color_zona =  Brivitra.Calcula.Zona(punto, juego.zonas, 2);
								}
							}
							//SI TIENE EL BALON EL COMPANERO
							else if(juego.equipo_posesion == equipo) {
								if(juego.jugador[juego.balon.id_posesion].transform.position.x < 0) { //Vamos a nuestra parte
									punto = new Vector2(Random.Range(-120, -1100), Random.Range(80, -520));
									//Control punto seguro
									Color color_zona =  Brivitra.Calcula.Zona(punto, juego.zonas, 2);
									while(!(color_zona.r == 0 && color_zona.g == 0 && color_zona.b == 1)) //Mientras no sea de nuestro campo sigue buscando
									{
										punto = new Vector2(Random.Range(-120, -1100), Random.Range(80, -520));
										color_zona =  Brivitra.Calcula.Zona(punto, juego.zonas, 2);
									}
								}
								if(juego.jugador[juego.balon.id_posesion].transform.position.x > 0) { //Estamos en la contraria por juego
									// The x band is narrowed to -120..-610, the half nearer the
									// centre line.
									punto = new Vector2(Random.Range(-120, -610), Random.Range(80, -520));
									//Control punto seguro
									Color color_zona =  Brivitra.Calcula.Zona(punto, juego.zonas, 2);
									while(!(color_zona.r == 0 && color_zona.g == 0 && color_zona.b == 1)) //Mientras no sea en el centro del campo
									{
										punto = new Vector2(Random.Range(-120, -610), Random.Range(80, -520));
										color_zona =  Brivitra.Calcula.Zona(punto, juego.zonas, 2);
									}
								}
							}
							//SI LO TIENE EL OPONENTE
							else if(juego.equipo_posesion != equipo) {
								if(juego.jugador[juego.balon.id_posesion].transform.position.x < 0) { //En su campo
									punto = new Vector2(Random.Range(-120, -610), Random.Range(80, -520));
									//Control punto seguro
									Color color_zona =  Brivitra.Calcula.Zona(punto, juego.zonas, 2);
									while(!(color_zona.r == 0 && color_zona.g == 0 && color_zona.b == 1)) //Mientras no sea el centro de nuestro campo
									{
										punto = new Vector2(Random.Range(-120, -610), Random.Range(80, -520));
										color_zona =  Brivitra.Calcula.Zona(punto, juego.zonas, 2);
									}
								}
								if(juego.jugador[juego.balon.id_posesion].transform.position.x > 0) { //Estamos en la contraria por juego
									// The x band is narrowed to -610..-1100, the far back of the
									// half.
									punto = new Vector2(Random.Range(-610, -1100), Random.Range(80, -520));
									//Control punto seguro
									Color color_zona =  Brivitra.Calcula.Zona(punto, juego.zonas, 2);
									while(!(color_zona.r == 0 && color_zona.g == 0 && color_zona.b == 1)) //Mientras no sea nuestro campo
									{
										punto = new Vector2(Random.Range(-610, -1100), Random.Range(80, -520));
										color_zona =  Brivitra.Calcula.Zona(punto, juego.zonas, 2);
									}
								}
							}

							CorrerA(punto);
						}
						if(equipo == 2) { //*** EQUIPO 2
							//Punto aleatorio
							Vector2 punto = new Vector2(0,0);
							if(juego.equipo_posesion == -1) { //NADIE TIENE EL BALON
								// Team 2 mirrors team 1 on positive x, and its own field is green.
								punto = new Vector2(Random.Range(120, 1100), Random.Range(80, -520));
								//Control punto seguro
								Color color_zona =  Brivitra.Calcula.Zona(punto, juego.zonas, 2);
								while(!(color_zona.r == 0 && color_zona.g == 1 && color_zona.b == 0)) //Mientras no sea de su campo sigue buscando
								{
									punto = new Vector2(Random.Range(120, 1100), Random.Range(80, -520));
									color_zona =  Brivitra.Calcula.Zona(punto, juego.zonas, 2);
								}
							}
							//SI TIENE EL BALON EL COMPANERO
							else if(juego.equipo_posesion == equipo) {
								if(juego.jugador[juego.balon.id_posesion].transform.position.x > 0) { //Vamos a nuestra parte
									punto = new Vector2(Random.Range(120, 1100), Random.Range(80, -520));
									//Control punto seguro
									Color color_zona =  Brivitra.Calcula.Zona(punto, juego.zonas, 2);
									while(!(color_zona.r == 0 && color_zona.g == 1 && color_zona.b == 0)) //Mientras no sea de nuestro campo sigue buscando
									{
										punto = new Vector2(Random.Range(120, 1100), Random.Range(80, -520));
										color_zona =  Brivitra.Calcula.Zona(punto, juego.zonas, 2);
									}
								}
								if(juego.jugador[juego.balon.id_posesion].transform.position.x < 0) { //Estamos en la contraria por juego
									punto = new Vector2(Random.Range(120, 610), Random.Range(80, -520));
									//Control punto seguro
									Color color_zona =  Brivitra.Calcula.Zona(punto, juego.zonas, 2);
									while(!(color_zona.r == 0 && color_zona.g == 1 && color_zona.b == 0)) //Mientras no sea en el centro del campo
									{
										punto = new Vector2(Random.Range(120, 610), Random.Range(80, -520));
										color_zona =  Brivitra.Calcula.Zona(punto, juego.zonas, 2);
									}
								}
							}
							//SI LO TIENE EL OPONENTE
							else if(juego.equipo_posesion != equipo) {
								if(juego.jugador[juego.balon.id_posesion].transform.position.x > 0) { //En su campo
									punto = new Vector2(Random.Range(120, 610), Random.Range(80, -520));
									//Control punto seguro
									Color color_zona =  Brivitra.Calcula.Zona(punto, juego.zonas, 2);
									while(!(color_zona.r == 0 && color_zona.g == 1 && color_zona.b == 0)) //Mientras no sea el centro de nuestro campo
									{
										punto = new Vector2(Random.Range(120, 610), Random.Range(80, -520));
										color_zona =  Brivitra.Calcula.Zona(punto, juego.zonas, 2);
									}
								}
								if(juego.jugador[juego.balon.id_posesion].transform.position.x < 0) { //Estamos en la contraria por juego
									punto = new Vector2(Random.Range(610, 1100), Random.Range(80, -520));
									//Control punto seguro
									Color color_zona =  Brivitra.Calcula.Zona(punto, juego.zonas, 2);
									while(!(color_zona.r == 0 && color_zona.g == 1 && color_zona.b == 0)) //Mientras no sea nuestro campo
									{
										punto = new Vector2(Random.Range(610, 1100), Random.Range(80, -520));
										color_zona =  Brivitra.Calcula.Zona(punto, juego.zonas, 2);
									}
								}
							}

							CorrerA(punto);
						}
					}

				}
			}

		}










		//Ticks
		if(ia_intervalo >= 1) ia_intervalo--;
		ia_tick = false;
	}







	//PROPERTIES ######################################
	public int id { //ID dentro de jugador[]
		get{return id_;}
		set{id_ = value;}
	}

	public int equipo {
		get{return equipo_;}
		set{equipo_ = value;}
	}
	
	public int personaje {
		get{return personaje_;}
		set{personaje_ = value;}
	}
	
	public bool castigado {
		get{return castigado_;}
		set{castigado_ = value;}
	}
	
	public bool buscando_balon {
		get{return buscando_balon_;}
		set{buscando_balon_ = value;}
	}

	public bool posesion { //Si tenemos el balon
		// Possession is derived from the ball's id_posesion rather than stored here.
		get{return juego.balon.id_posesion == id;}
	}

	public int estado {
		get{return estado_;}
		set{estado_ = value;}
	}
	
	public bool controlado { //Si el jugador esta siendo controlado por el usuario
		get{return controlado_;}
		// Any change of control also stops the current movement and run target.
		set{controlado_ = value; if(controlado_) {if(circulo_controlado != null) circulo_controlado.renderer.enabled = true; Detener();} else {if(circulo_controlado != null) circulo_controlado.renderer.enabled = false; Detener();}}
	}
	
	public bool objetivo { //Si el jugador es objetivo y a quien van a tirar
		get{return objetivo_;}
		set{objetivo_ = value; if(objetivo_) {if(circulo_objetivo != null) circulo_objetivo.renderer.enabled = true;} else {if(circulo_objetivo != null) circulo_objetivo.renderer.enabled = false;}}
	}

	public int zona { //Devuelve la zona accion en la que se encuentra
		get{
			
			//Obtiene color actual para saber en que zona está
			Color color = Brivitra.Calcula.Zona(new Vector2(this.transform.position.x, this.transform.position.y), juego.zonas, 2); //Calculo del color de la zona de accion correspondiente a la posicion de los pies

			// Colours are sampled at the feet position. Blue and green both mean own field (zone
			// 4), and any unlisted colour gives 0.
			if(color.r == 0 && color.g == 0 && color.b == 0) { return 1; } //Negro = Exterior
			if(color.r == 1 && color.g == 1 && color.b == 1) { return 2; } //Blanco = Contraria
			if(color.r == 1 && color.g == 0 && color.b == 0) { return 3; } //Rojo = Castigo
			if(color.r == 0 && color.g == 1 && color.b == 0) { return 4; } //Verde = Campo propio
			if(color.r == 0 && color.g == 0 && color.b == 1) { return 4; } //Azul = Campo propio
			return 0;

		}
	}

	public float factor_evasion {
		get{return factor_evasion_;}
		set{factor_evasion_ = value;}
	}

	public float factor_movimiento {
		get{return factor_movimiento_;}
		set{factor_movimiento_ = value;}
	}

	public Vector2 punto_retorno {
		get{return punto_retorno_;}
		set{punto_retorno_ = value;}
	}






	//PRIVATE VARIABLES 
	private int id_;
	private int equipo_;
	private int personaje_;
	private bool controlado_;
	private bool objetivo_;
	private bool castigado_;
	private bool buscando_balon_;

	private int estado_;

	private Vector2 velocidad;
	private Vector2 movimiento;

	//Balon
	private bool parar_balon;
	private bool parar_balon_intentado;

	//IA
	private float ia_intervalo;
	private bool ia_tick;
	private float factor_evasion_;
	private float factor_movimiento_;
	private Vector2 correr_a_destino;
	private float distancia_ultima;
	private Vector2 punto_retorno_;






	//CUSTOM SCRIPTING ######################################
	//Setup del jugador
	void SetupJugador()
	{
		velocidad = new Vector2(900,390);
		movimiento = new Vector2(0, 0);

		// Requires a "Juego" object and child objects "Animacion", "Seleccion" and "Objetivo".
		juego = (Juego)GameObject.Find ("Juego").GetComponent("Juego");
		animacion = (tk2dAnimatedSprite)this.transform.FindChild("Animacion").GetComponent("tk2dAnimatedSprite");
		circulo_controlado = (tk2dSprite)this.transform.FindChild("Seleccion").GetComponent("tk2dSprite");
		circulo_objetivo = (tk2dSprite)this.transform.FindChild("Objetivo").GetComponent("tk2dSprite");

		//IA random inicio variables
		ia_intervalo = Random.value;

		//Personaje
		switch(personaje)
		{
		case Personajes.LECHE:
			GameObject tk2d_anim = (GameObject)Resources.Load ("Leche Animacion");
			animacion.anim = tk2d_anim.GetComponent<tk2dSpriteAnimation>();
			break;
		case Personajes.CACAO:
			tk2d_anim = (GameObject)Resources.Load ("Cacao Animacion");
			animacion.anim = tk2d_anim.GetComponent<tk2dSpriteAnimation>();
			break;
		case Personajes.AVELLANAS:
			tk2d_anim = (GameObject)Resources.Load ("Avellanas Animacion");
			animacion.anim = tk2d_anim.GetComponent<tk2dSpriteAnimation>();
			break;
		case Personajes.AZUCAR:
			tk2d_anim = (GameObject)Resources.Load ("Azucar Animacion");
			animacion.anim = tk2d_anim.GetComponent<tk2dSpriteAnimation>();
			break;
		}

		//Estado de control inicio
		if(controlado) //Si el jugador esta siendo controlado por el usuario
		{
			if(circulo_controlado != null) circulo_controlado.renderer.enabled = true;
		}
		else
		{
			if(circulo_controlado != null) circulo_controlado.renderer.enabled = false;
		}

		//Estado de objetivo inicio
		if(objetivo) { //Si el jugador es objetivo y a quien van a tirar
			if(circulo_objetivo != null) circulo_objetivo.renderer.enabled = true;
		} else {
			if(circulo_objetivo != null) circulo_objetivo.renderer.enabled = false;
		}

		//Castigado?
		castigado = false;
		
		//Estado
		estado = Estados.DEFENDIENDO;
		
		//IA
		correr_a_destino = new Vector2(9999, 9999);
		distancia_ultima = 9999;
	}

	//CASTIGADOS
	//Calculo del area del punto de castigo
	Vector2 PuntoCastigo()
	{
		Vector2 pos = new Vector2(0,0);

		// The penalty point is mirrored by team: x 1100..1350 on the right for team 1, and the
		// negated x for team 2.
		float factor_equipo = this.equipo == 1 ? 1 : -1; //1=Lado derecho y -1=Lado izquierdo
		
		pos.x = Random.Range(1100, 1350); //Por defecto en X
		// The point lies on y = 2470 - 2.2x, for example x = 1200 gives y = -170.
		pos.y = 2470 - (2.2f * pos.x); //Calculo en Y segun la recta

		pos.x = pos.x * factor_equipo;
		
		return pos;
	}



	//BALON

	//Rematar
	void TirarAObjetivo()
	{
		// Throwing needs both the ball and a chosen target.
		if(posesion && juego.balon.id_objetivo != -1) {
			//Nuevo estado
			animacion.Play("Remate");
			estado = Estados.TIRANDO;

			//Ejecutar el tiro a objetivo con un pequeno retraso para darle mas naturalidad
			StartCoroutine(TirarConRetraso(0.2f));
		}
	}
	IEnumerator TirarConRetraso(float delay)
	{
		// The player faces the target before the wind-up; the target position is read again after
		// the delay.
		if(juego.jugador[juego.balon.id_objetivo].transform.position.x < this.transform.position.x) { if(this.transform.localScale.x > 0)  {this.transform.localScale = new Vector3(-1,1,1);} } //Cambio de orientacion al objetivo: izquierda
		if(juego.jugador[juego.balon.id_objetivo].transform.position.x > this.transform.position.x) { if(this.transform.localScale.x < 0)  {this.transform.localScale = new Vector3(1,1,1);} } //Cambio de orientacion al objetivo: derecha

		yield return new WaitForSeconds(delay); //Retraso para que se aprecie la animacion de tirar antes de que se mueva el balon

		juego.balon.jugador_accion = this.id;
		juego.balon.equipo_accion = this.equipo;
		// A throw from a penalised player marks the ball so a hit frees the thrower.
		juego.balon.accion_de_salvacion = this.castigado;
		juego.balon.accion_de_victoria = false;

		juego.balon.Tirar(new Vector2(juego.jugador[juego.balon.id_objetivo].transform.position.x, juego.jugador[juego.balon.id_objetivo].transform.position.y));

		//Acciones para sets
		if(castigado && equipo == 1 && juego.tanteo_juego[0] == 3) { juego.accion_para_set = true; } //Si gana un equipo con el castigo
		if(castigado && equipo == 2 && juego.tanteo_juego[1] == 3) { juego.accion_para_set = true; } //Si gana un equipo con el castigo

		// The state goes back to the penalty line or to defence once the ball is gone.
		estado = castigado ? Estados.CASTIGADO : Estados.DEFENDIENDO;
		Sonidos.Pasar();
	}

	//Pasar al companero mas cercano del equipo
	void PasarACompanero()
	{
		// Penalised players cannot pass.
		if(posesion && !castigado) //Caso de remateBalon y estamos en zona accion, comportamiento normal
		{
			int companero = juego.BuscaCompaneroCercano(this.id, true); //true = buscar en zona de accion

			if(companero != -1)
			{
				if(juego.jugador[companero].transform.position.x < this.transform.position.x) { if(this.transform.localScale.x > 0)  {this.transform.localScale = new Vector3(-1,1,1);} } //Cambio de orientacion al compañero: izquierda
				if(juego.jugador[companero].transform.position.x > this.transform.position.x) { if(this.transform.localScale.x < 0)  {this.transform.localScale = new Vector3(1,1,1);} } //Cambio de orientacion al compañero: derecha
				
				juego.balon.jugador_accion = this.id;
				juego.balon.equipo_accion = this.equipo;
				juego.balon.accion_de_salvacion = false;
				juego.balon.accion_de_victoria = false;

				juego.balon.Pasar(new Vector2(juego.jugador[companero].transform.position.x, juego.jugador[companero].transform.position.y));
				estado = Estados.DEFENDIENDO;
				Sonidos.Pasar();
			}
		}
	}

	//Parar balon
	public void PararBalon()
	{
		// The 0.4 s catch window and the 0.6 s lockout start together, so after each window closes
		// there is a 0.2 s gap before Z can open a new one.
		if(!parar_balon_intentado)
		{
			parar_balon = true;
			parar_balon_intentado = true;
			StartCoroutine(PararBalonFalse());
			StartCoroutine(PararBalonIntentadoFalse());
		}
	}

	//Paradas
	IEnumerator PararBalonFalse()
	{
		yield return new WaitForSeconds(0.4f);
		parar_balon = false;
	}
	IEnumerator PararBalonIntentadoFalse()
	{
		yield return new WaitForSeconds(0.6f);
		parar_balon_intentado = false;
	}


	//Correr a una posicion, sigue la logica de movimiento normal, por eso utiliza los movimientos
	public void CorrerA(Vector2 destino)
	{
		Vector2 distancia = Brivitra.Calcula.DistanciaV(this.gameObject, destino);
		Vector2 direccion_normal = Brivitra.Calcula.NormalizaV(distancia);
		// Movement uses different speeds per axis (900 on x, 390 on y). Scaling y by 900/390 ≈
		// 2.31 before normalising makes the on-screen path point at the target. For example, (0.6,
		// 0.8) becomes about (0.309, 0.951), which moves at (278, 371) per second; that keeps the
		// 0.6 : 0.8 ratio.
		Vector2 direccion_corregida = Brivitra.Calcula.NormalizaV(new Vector2(direccion_normal.x, direccion_normal.y * (velocidad.x / velocidad.y))); //Corrige la velocidad con la que va a usar los movimientos
		
		correr_a_destino = new Vector2(destino.x, destino.y);

		// The result of DistanciaV is negated so that movimiento points from this player toward
		// destino.
		movimiento.x = -1 * direccion_corregida.x;
		movimiento.y = -1 * direccion_corregida.y;
	}

	//Detener movimiento de golpe
	public void Detener()
	{
		correr_a_destino = new Vector2(9999, 9999);
		movimiento.x = 0;
		movimiento.y = 0;
		distancia_ultima = 9999;
	}

	//Salvar
	public void Salvar()
	{
		//Control de cambio de jugador (a su zona mas dificil)
		if(controlado) //Si el que le han dado es el controlado
		{
			this.juego.ultimo_controlado = this.id;
			controlado = false;
		}
		else
		{
			this.juego.ultimo_controlado = -1;
		}

		//Punto aleatorio (Solo hacia la zona exterior y bajo, no hace falta controlar en las zonas ya que los metodos son exclusivos de cada equipo     .if(equipo == 1) <-> .if(equipo == 2)
		if(equipo == 1) {
			//Punto aleatorio
			Vector2 punto = new Vector2(0,0);
			//Salvacion hacia espalda y fuera
			punto = new Vector2(Random.Range(-120, -1100), Random.Range(80, -520));
			//Control punto seguro
			Color color_zona =  Brivitra.Calcula.Zona(punto, juego.zonas, 2);
			// Same redraw rule as the wandering AI: the draw is repeated until it lands on team
			// 1's blue field.
			while(!(color_zona.r == 0 && color_zona.g == 0 && color_zona.b == 1)) //Mientras no sea de su campo sigue buscando
			{
				punto = new Vector2(Random.Range(-120, -1100), Random.Range(80, -520));
				color_zona =  Brivitra.Calcula.Zona(punto, juego.zonas, 2);
			}
			CorrerA(punto);
		}
		if(equipo == 2) {
			//Punto aleatorio
			Vector2 punto = new Vector2(0,0);
			//Salvacion hacia espalda y fuera
			punto = new Vector2(Random.Range(120, 1100), Random.Range(80, -520));
			//Control punto seguro
			Color color_zona =  Brivitra.Calcula.Zona(punto, juego.zonas, 2);
			while(!(color_zona.r == 0 && color_zona.g == 1 && color_zona.b == 0)) //Mientras no sea de su campo sigue buscando
			{
				punto = new Vector2(Random.Range(120, 1100), Random.Range(80, -520));
				color_zona =  Brivitra.Calcula.Zona(punto, juego.zonas, 2);
			}
			CorrerA(punto);
		}

		estado = Estados.SALVADO_HACIA_JUEGO;
	}

	//Reset del jugador
	public void ResetJugador()
	{
		velocidad = new Vector2(900,390);
		movimiento = new Vector2(0, 0);

		castigado = false;
		estado = Estados.DEFENDIENDO;
		
		correr_a_destino = new Vector2(9999, 9999);
		distancia_ultima = 9999;

		objetivo = false;
		controlado = false;
		buscando_balon = false;
		punto_retorno = new Vector2(0, 0);

		parar_balon = false;
		parar_balon_intentado = false;
	}

	//Devuelve con texto el equipo
	public static string CadenaEquipo(int equipo)
	{
		// The value is compared against Personajes ids, so a character id maps to its name; others
		// give an empty string.
		switch(equipo)
		{
			case Personajes.LECHE: return "leche";
			case Personajes.CACAO: return "cacao";
			case Personajes.AVELLANAS: return "avellanas";
			case Personajes.AZUCAR: return "azucar";
			default: return string.Empty;
		}
	}
}
