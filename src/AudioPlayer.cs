using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One persistent music player; songs play in shuffled order with no repeat until every clip has
/// played once.
/// </summary>
public class AudioPlayer : MonoBehaviour
{
    [SerializeField] private AudioClip[] playlist; // Arreglo de canciones
    [SerializeField] private AudioSource audioSource; // Componente AudioSource

    private List<int> remainingSongs; // Lista de canciones no repetidas
    private int currentSongIndex = -1;

    public static AudioPlayer Instance { get; private set; }

    /// <summary>
    /// Copies created when a scene reloads destroy themselves, keeping the first instance and its
    /// music going.
    /// </summary>
    private void Awake()
    {
        // Verificar si ya existe un reproductor de música persistente
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject); // Eliminar cualquier otro objeto creado en otras escenas
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject); // Este objeto persiste entre escenas

        // Verificar el componente AudioSource
        if (audioSource == null)
        {
            audioSource = GetComponent<AudioSource>();
        }

        InitializePlaylist(); // Inicializar la lista de canciones
        PlayNextSong(); // Reproducir la primera canción
    }

    private void Update()
    {
        // Verificar si la canción terminó y reproducir la siguiente
        if (!audioSource.isPlaying && audioSource.time == 0)
        {
            PlayNextSong();
        }
    }

    private void InitializePlaylist()
    {
        remainingSongs = new List<int>();

        for (int i = 0; i < playlist.Length; i++)
        {
            remainingSongs.Add(i); // Agregar el índice de cada canción
        }

        ShuffleRemainingSongs(); // Mezclar el orden de las canciones
    }

    private void ShuffleRemainingSongs()
    {
        // Fisher–Yates shuffle: each position i swaps with a random index from 0 to i, and Range's
        // upper bound is exclusive, hence i + 1.
        for (int i = remainingSongs.Count - 1; i > 0; i--)
        {
            int randomIndex = Random.Range(0, i + 1);

            // Intercambiar elementos
            int temp = remainingSongs[i];
            remainingSongs[i] = remainingSongs[randomIndex];
            remainingSongs[randomIndex] = temp;
        }
    }

    private void PlayNextSong()
    {
        // With no clips this warns every frame, since Update keeps calling it while nothing plays.
        if (playlist.Length == 0)
        {
            Debug.LogWarning("Playlist is empty!");
            return;
        }

        // Si se acabó la lista, reiniciar
        if (remainingSongs.Count == 0)
        {
            // When a cycle ends the list is reshuffled, so the last song of one cycle can also
            // come first in the next.
            InitializePlaylist();
        }

        // Tomar el siguiente índice de la lista
        currentSongIndex = remainingSongs[0];
        remainingSongs.RemoveAt(0);

        audioSource.clip = playlist[currentSongIndex];
        audioSource.Play();

        Debug.Log($"Now playing: {playlist[currentSongIndex].name}");
    }

    public void SkipSong()
    {
        PlayNextSong();
    }

    public void SetVolume(float volume)
    {
        audioSource.volume = Mathf.Clamp01(volume);
    }
}
