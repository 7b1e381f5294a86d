using UnityEngine;
using System;
using GameRules;

/*!
 * \class 	Map
 * \brief 	Classe gérant la map
 */
public class Map : MonoBehaviour {

	/********** Attributes **********/
	
	/*!
     * \brief 	Référence vers la représentation graphique de la map
     */
	[SerializeField]
	private GameObject m_graphMap;

	/*!
     * \brief 	Reférence vers la représentation logique de la map au sein du jeu
     */
	public MapLogic m_logicMap;

	/********** Methodes **********/

	/*!
	 * \brief Méthode Unity - Start de la map
	 */
	void Start ()
	{
	}
	
	void Update ()
	{
	}

	/*!
	 * \brief Méthode appelée au démarrage du script - Instancie et initialise la représentation logique de la map
	 * \param width
	 *	Dimensions horizontales de la map
	 * \param height
	 * 	Dimensions verticales de la map
	 * \param versionNumber
	 * 	Version of the map grid
	 */
	public void CreateLogicMap(int width, int height, string versionNumber)
	{
		m_logicMap = new MapLogic(width,height, versionNumber);
	}
}
