using Emgu.CV;
using Emgu.CV.Structure;
using GALMEZA.CommonModels.Interfaces;
using GALMEZA.Databases;
using GALMEZA.Extensions;
using GALMEZA.Mathematics;
using GALMEZA.Vision.Core.Catalog;
using GALMEZA.Vision.Core.Helpers;
using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.Core.Utilities.ROI;
using GALMEZA.Vision.DB;
using GALMEZA.Vision.DB.Interfaces;
using GALMEZA.Vision.Interfaces;
using GALMEZA.Vision.Models;
using GALMEZA.Vision.Models.ProcessResults;
using Serilog;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.Versioning;
using ImageExtensions = GALMEZA.Vision.Core.Extensions.ImageExtensions;
using GALMEZA.Vision.Core.Extensions;


namespace GALMEZA.Vision.Core.ImageProcessing;

/// <summary>
/// Base para todos los procesadores de imagen del sistema de visión.
/// Implementa <see cref="IImageProcessor"/> e <see cref="IImageProcessor{TProcessParameters}"/>
/// con soporte completo para ciclo de vida por etapas (Initialize → ProcessImage →
/// ProcessResult), región de interés (ROI) con condición aplicada al dato exterior,
/// preprocesado condicional y registro del resultado en el gestor de objetos visuales.
/// </summary>
/// <typeparam name="TProcessParameters">
/// Tipo concreto de parámetros de proceso. Debe tener un constructor sin argumentos y
/// heredar/implementar <see cref="IVisionProcessParameters"/>.
/// </typeparam>
/// <remarks>
/// <para>
/// El ciclo de vida del procesador es el siguiente:
/// 1. <see cref="Initialize"/>: inicializa el estado interno del procesador antes del
/// procesado, garantizando que todas las dependencias estén disponibles.
/// 2. <see cref="ProcessImage"/>: ejecuta la lógica de inspección y genera el resultado.
/// 3. <see cref="OnFinishedResultProcessing"/>: hook virtual invocado tras el procesado
/// que por defecto escribe un log en nivel Debug si no está en modo cámara en vivo.
/// </para>
/// <para>
/// La propiedad <see cref="Parameters"/> expone los parámetros tipados.
/// </para>
/// <para>
/// La implementación de <see cref="VisionObjectSets"/> registra las regiones candidatas
/// durante el procesado; estas se fusionan automáticamente con el resultado final en
/// <see cref="FillImageAndObjectsWhenMissing{TProcessResult}"/>.
/// </para>
/// </remarks>
[SupportedOSPlatform("Windows")]
public abstract class ImageProcessorBase<TProcessParameters> : IImageProcessor, IImageProcessor<TProcessParameters>
    where TProcessParameters : IVisionProcessParameters, new()
{
    #region Propiedades virtuales implementandas en hijos

    /// <inheritdoc />
    /// <remarks>
    /// Se utiliza como instrucción de ejecución en el procesador para decidir si se registran los resultados en el objeto responsable.
    /// Cuando es <c>true</c>, el procesador tiene acceso al <see cref="VisionObjectManager" /> y al <see cref="Models.VisionObjectSets" /> para registrar
    /// objetos resultantes del procesado, los cuales serán consumidos por etapas posteriores del flujo de inspección (por ejemplo,
    /// para controlar el recorte de imágenes en la siguiente detección de objetos resultantes o la detección de objetos dentro de
    /// objetos detectados en etapas anteriores).
    /// </remarks>
    public abstract bool IsObjectManagerRequired { get; }

    /// <inheritdoc />
    /// <remarks>
    /// Determina cómo se gestiona el recorte de la imagen de entrada en relación a los objetos detectados en las etapas anteriores del proceso de inspección.
    /// <br /><br />
    /// - <see cref="ReferenceCropMode.None" />: No se recorta la imagen de entrada.
    /// <br />
    /// - <see cref="ReferenceCropMode.Detection" />: Se recorta la imagen de entrada para que incluya completamente los objetos detectados en la etapa anterior de detección.<br />
    /// - <see cref="ReferenceCropMode.FirstRoi" />: Se recorta la imagen de entrada para que incluya la primera ROI encontrada en el vStep de tipo ReferenceCrop.
    /// </remarks>
    public abstract ReferenceCropMode ReferenceCropMode { get; }

    /// <inheritdoc />
    /// <remarks>
    /// Cuando es <c>true</c>, al registrar los objetos detectados en el <see cref="Models.VisionObjectSets" />, el procesador conserva los valores de
    /// índice presentes en los objetos detectados, lo que permite mantener un identificador uniforme entre los objetos en etapas
    /// posteriores del flujo de inspección.
    /// </remarks>
    public abstract bool PreserveObjectIndexProperty { get; }

    #endregion

    /// <inheritdoc />
    /// <remarks>
    /// Indica si se aplica el preprocesado definido en el modelo del proceso.
    /// </remarks>
    public bool ApplyPreprocessing => ProcessModel.ApplyPreprocessing;

    /// <inheritdoc />
    /// <remarks>
    /// Modelo del proceso
    /// </remarks>
    public IProcessModel ProcessModel { get; private set; }

    /// <inheritdoc />
    /// <remarks>
    /// Parámetros del proceso, cada etapa de visión tiene una serie de parámetros propios.
    /// </remarks>
    public TProcessParameters Parameters { get; private set; }

    /// <inheritdoc />
    /// <remarks>
    /// Imagen fuente del procesado, cada procesador toma una imagen y la proceso para encontrar o detectar objetos. Ej:
    /// ColorMatchingProcessor toma la imagen fuente y encuentra todo lo que es de un color clasificado. <br />
    /// GeometricMatchingProcessor toma la imagen fuente y encuentra lo que coincida con una silueta dada (figura geométrica patrón).
    /// </remarks>
    public Image<Bgr, byte> Source { get; private set; }

    /// <inheritdoc />
    /// <remarks>
    /// Tipo de proceso de un procesador.
    /// </remarks>
    public ProcessType ProcessType { get; private set; }

    /// <inheritdoc />
    /// <remarks>
    /// Gestor de objetos visuales del sistema. Se utiliza para registrar el resultado final de estos en el momento que se necesite.
    /// Una vez registrado, puede ser invocado en etapas posteriores para el recorte de la imagen fuente y luego del recorte (si aplica) la deteccion del objeto.
    /// </remarks>
    public IVisionObjectManager VisionObjectManager { get; private set; }

    /// <inheritdoc />
    /// <remarks>
    /// La propiedad <see cref="VisionObjectSets" /> es un conjunto de objetos visuales detectados en la imagen.
    /// Se utiliza para almacenar y gestionar los objetos detectados en la imagen durante el procesado, lo que permite realizar operaciones posteriores sobre los mismos.
    /// Por ejemplo, en ColorMatchingProcessor, <see cref="VisionObjectSets" /> contendría los bounding boxes de los objetos coloreados encontrados.
    /// </remarks>
    public VisionObjectSets VisionObjectSets { get; private set; }

    /// <inheritdoc />
    /// <remarks>
    /// Define si el procesado de ROIs se realiza en paralelo o no. Por defecto, GALMEZA recomienda que este procesado no sea paralelo
    /// ya que puede generar inconsistencias en el estado del procesador.
    /// </remarks>
    public bool IsRoiParallelizable { get; private set; }

    /// <inheritdoc />
    /// <remarks>
    /// Indica si el procesador se ha inicializado y está corriendo bajo un orden explícito por el usuario.
    /// </remarks>
    public bool Initialized { get; private set; }

    /// <inheritdoc />
    /// <remarks>
    /// Tamaño de la imagen fuente del procesado
    /// </remarks>
    public Size SourceSize => Source.Size;

    /// <inheritdoc />
    /// <remarks>
    /// Definición de ROIs del proceso.
    /// Es una lista que se completa con las ROIs que se definen en el modelo del proceso.
    /// </remarks>
    public IEnumerable<IRoiDefinition> RoiDefinitions => ProcessModel.Roi.Definitions;

    /// <inheritdoc />
    /// <remarks>
    /// Número de decimales para redondear los datos de los objetos generados en el procesado.
    /// <br /><br />
    /// Esta propiedad permite controlar la precisión de los valores numéricos asociados a los objetos detectados, tales como
    /// posiciones, dimensiones o ángulos, durante la generación del JSON de resultados de visión.
    /// </remarks>
    public virtual int DecimalsToRoundObjectData => 6;

    /// <inheritdoc />
    /// <remarks>
    /// Condición para procesar los datos fuera de la ROI. Por defecto, se toma de la ROI del modelo del proceso.
    /// </remarks>
    public virtual DataOutsideRoiCondition ProcessRoiCondition { get => ProcessModel.Roi.MaskAplication; }

    /// <inheritdoc />
    /// <remarks>
    /// Resultado del proceso procesado
    /// </remarks>
    public IProcessResult ProcessResult { get; private set; }

    /// <inheritdoc />
    /// <remarks>
    /// Indica que el proceso se está corriendo en la captura de imagen en vivo.
    /// </remarks>
    public bool InLiveCapture { get => ProcessModel.ProcessBitmapType is ProcessImageType.LiveCapture; }

    /// <inheritdoc />
    /// <remarks>
    /// Contiene los componentes necesarios para procesar image preprocessors en el sistema de visión.
    /// Es decir, los stores de cada preprocesador contenidos en este contenedor son utilizado para procesar los preprocesadores del proceso en cuestión.
    /// </remarks>
    public IImagePreprocessorServiceContainer ImagePreprocessorServiceContainer { get; private set; }

    #region Miembros del procesador de imagen

    /// <summary>
    /// Inicializa el procesador antes del procesado en un orden explícito por el usuario. El objetivo es asignar
    /// los componentes vitales para el funcionamiento del procesador, como el modelo del proceso, los parámetros y el gestor de objetos visuales.
    /// </summary>
    /// <param name="processType"> Tipo de proceso de hilo de trabajo que se va a procesar. </param>
    /// <param name="processModel"> Modelo del proceso que contiene las definiciones iniciales de parámetros del procesador. </param>
    /// <param name="vObjectManager"> Componentes del sistema de visión disponible al momento del proceso </param>
    /// <param name="processTypeSettings"> Opciones predeterminadas para el proceso en cuestión. </param>
    /// <param name="preprocessorServiceContainer"> Contenedor de servicios de preprocesadores de imagen. </param>
    public virtual void Initialize(ProcessType processType,
                                   IProcessModel processModel,
                                   IVisionObjectManager vObjectManager,
                                   ImageProcessorSettings processTypeSettings,
                                   IImagePreprocessorServiceContainer preprocessorServiceContainer)
    {
        if (processModel == null)
        {
            throw new ArgumentNullException(nameof(processModel));
        }

        // A null manager is allowed only for processors that do not need to register results.
        if (IsObjectManagerRequired && vObjectManager == null)
        {
            throw new ArgumentNullException(nameof(vObjectManager));
        }

        if (processTypeSettings == null)
        {
            throw new ArgumentNullException(nameof(processTypeSettings));
        }

        // Enum.IsDefined rejects numeric values cast to ProcessType that have no named member.
        if (!Enum.IsDefined(processType))
        {
            throw new InvalidOperationException($"Process type '{processType}' is not valid");
        }

        ProcessType = processType;
        ProcessModel = processModel;
        // Source is rotated once here, from the model's current bitmap type, so GetProcessResult
        // always works on the rotated image.
        Source = GetRotatedImageFromProcessModel(ProcessModel);
        Parameters = new TProcessParameters();
        Parameters.LoadFromModel(processModel);

        ImagePreprocessorServiceContainer = preprocessorServiceContainer;

        VisionObjectManager = vObjectManager;
        // Calling Initialize again starts a fresh object set and clears the previous result, so
        // objects from one cycle never merge into the next one.
        VisionObjectSets = new VisionObjectSets();
        IsRoiParallelizable = processTypeSettings.IsRoiParallelizable;
        // ProcessResult stays null until ProcessImage runs.
        ProcessResult = null;

        // The flag is set last, so an exception in any step above leaves a new processor
        // uninitialized. ProcessImage then refuses to run.
        Initialized = true;
    }

    /// <summary>
    /// Obtiene la imagen rotada a partir del modelo de proceso, utilizando el bitmap asociado según el tipo de imagen configurado para el flujo.
    /// </summary>
    /// <param name="processModel"> Modelo del proceso con la imagen y los parámetros asociados al flujo de trabajo. </param>
    /// <param name="explicitProcessImageType">
    /// Tipo de imagen específico a obtener del modelo de proceso. Si se proporciona un valor,
    /// este se utilizará para obtener el bitmap correspondiente, ignorando el valor configurado en el modelo de proceso (
    /// <see cref="IProcessModel.ProcessBitmapType " />). Si se omite, el bitmap se obtiene según el tipo
    /// configurado en el modelo de proceso.
    /// </param>
    /// <returns>
    /// Imagen rotada correspondiente al bitmap seleccionado, o la imagen original si la rotación es prácticamente nula
    /// (valor absoluto menor que <see cref="RoiMaskUtilities.MinAllowedRotation" />).
    /// </returns>
    protected static Image<Bgr, byte> GetRotatedImageFromProcessModel(IProcessModel processModel, ProcessImageType? explicitProcessImageType = null)
    {
        if (processModel == null)
        {
            throw new InvalidOperationException("Process model is not properly initialized.");
        }

        // An explicit image type reads the bitmap through a temporary switch of the model's bitmap
        // type. Otherwise the bitmap for the configured type is used.
        Bitmap bitmap = explicitProcessImageType.HasValue ?
            GetBitmapFromProcessModel(processModel, explicitProcessImageType.Value) :
            processModel.Bitmap;
        if (bitmap == null)
        {
            throw new InvalidOperationException("Bitmap extracted is null.");
        }
        var image = bitmap.ToImage<Bgr, byte>();
        var rotation = processModel.Roi.Rotation;
        // Rotations whose absolute value is below RoiMaskUtilities.MinAllowedRotation return the
        // converted image without rotation, so very small angles do not trigger a resample.
        if (Math.Abs(rotation) < RoiMaskUtilities.MinAllowedRotation)
        {
            return image;
        }

        return GALMEZAImaging.ImageRotation(image, rotation);
    }

    /// <summary>
    /// Procesa la imagen de entrada y genera el resultado del proceso aplicando el algoritmo de inspección correspondiente.
    /// </summary>
    /// <remarks>El método utiliza la configuración y las opciones de proceso definidas en la inicialización. El resultado del
    /// procesamiento está disponible en la propiedad <see cref="ProcessResult"/> tras la ejecución.</remarks>
    /// <exception cref="InvalidOperationException">Se lanza si <see cref="Initialized"/> es <see langword="false"/> antes de llamar a este método.</exception>
    public void ProcessImage()
    {
        // ProcessImage depends on Source, Parameters and ProcessModel being set, and only
        // Initialize sets them.
        if (!Initialized)
        {
            throw new InvalidOperationException("Processor is not properly initialized.");
        }

        this.ProcessResult = GetProcessResultBase();

        // Only a non-null result is registered. A subclass that overrides GetProcessResultBase to
        // return null leaves nothing in the manager for later steps.
        if (ProcessResult is not null)
        {
            this.RegisterToObjectManager(VisionObjectManager, this.ProcessResult, this.ProcessModel.RunningStep);
        }
    }

    private void RegisterToObjectManager(IVisionObjectManager visionObjectManager,
                                         IProcessResult processResult,
                                         IKeyData runningKeyData)
    {
        // A null manager is accepted silently here. Initialize only allows that when
        // IsObjectManagerRequired is false, so non-registering processors skip this step without
        // an error.
        if (visionObjectManager is null)
        {
            return;
        }

        // The running step id is the registration key, so a step without one cannot publish its
        // objects. This throws instead of registering under a wrong key.
        if (runningKeyData is null)
        {
            throw new InvalidOperationException("Cannot register vision objects to object manager. Vstep reference is empty.");
        }

        // AddOrReplace means that running the same step again overwrites that step's earlier
        // result instead of adding a second one.
        this.VisionObjectManager.AddOrReplace(runningKeyData.Id, processResult);
    }

    /// <summary>
    /// Obtiene el resultado de la ejecución del proceso final.
    /// </summary>
    /// <returns>
    /// Resultado del proceso final, ya sea exitoso o con error, incluyendo la imagen, los objetos visuales detectados y la
    /// información del resultado (ProcessResults/ExceptionResult/etc.).
    /// </returns>
    protected virtual IProcessResult GetProcessResultBase()
    {
        IProcessResult CreateProcessResult()
        {
            // Any exception from the concrete inspection becomes a fail result with the exception
            // message. GetProcessResultBase therefore does not propagate inspection errors.
            // Exceptions from the merge, rounding or logging steps below are not caught.
            try
            {
                return GetProcessResult(ProcessModel, Parameters);
            }
            catch (Exception ex)
            {
                // The fail result gets a BGR image built from Source, so a failed step still
                // carries the rotated input image.
                return GetErrorProcessResult(ex, ImageExtensions.ToBgrImage(Source));
            }
        }

        var result = CreateProcessResult();
        // Merging comes before rounding, so objects added from VisionObjectSets are rounded as
        // well. The log hook runs last and sees the final result.
        FillImageAndObjectsWhenMissing(ref result);
        ApplyDecimalRoundingToObjects(result);
        OnFinishedResultProcessing(result);
        return result;
    }

    /// <summary>
    /// Hook virtual invocado inmediatamente después de que el procesado finaliza y el
    /// resultado está listo. El comportamiento por defecto registra un mensaje de log
    /// a nivel Debug informando del resultado, salvo cuando el proceso se ejecuta en
    /// modo cámara en vivo (<see cref="InLiveCapture"/> es <c>true</c>).
    /// </summary>
    /// <param name="processResult">Resultado generado por el procesado actual.</param>
    /// <remarks>
    /// Sobreescribir para añadir acciones post-procesado personalizadas, como notificaciones
    /// o actualización de estadísticas, sin modificar la lógica principal de
    /// <see cref="ProcessImage"/>.
    /// </remarks>
    protected virtual void OnFinishedResultProcessing(IProcessResult processResult)
    {
        if (!InLiveCapture)
        {
            Log.Debug("Process of type '{ProcessType}' finished with result: {Result}",
                          ProcessModel.ProcessType, processResult.Judge() ? "Pass" : "Fail");
        }
    }

    private void ApplyDecimalRoundingToObjects(IProcessResult processResult)
    {

        // A result with a null or empty object set is left unchanged. Each object must have a
        // non-null ShapeInfo, because it is dereferenced without a check.
        if (processResult?.Objects == null || !processResult.Objects.Any())
        {
            return;
        }

        foreach (var obj in processResult.Objects)
        {
            obj.ShapeInfo.ApplyRound(DecimalsToRoundObjectData);
        }
    }

    /// <summary>
    /// Fusiona los objetos registrados en <see cref="VisionObjectSets" /> con los del <paramref name="processResult" />, añade un sufijo de posición
    /// a los nombres duplicados y, según <see cref="PreserveObjectIndexProperty" />, reordena los objetos por su índice o les asigna como índice
    /// su posición en la colección.
    /// </summary>
    /// <typeparam name="TProcessResult">
    /// Tipo concreto de resultado de proceso; debe implementar
    /// <see cref="IProcessResult" />.
    /// </typeparam>
    /// <param name="processResult">
    /// Resultado del proceso al que se añadirán los objetos detectados.
    /// </param>
    protected virtual void FillImageAndObjectsWhenMissing<TProcessResult>(ref TProcessResult processResult)
        where TProcessResult : IProcessResult
    {
        // Objects registered in VisionObjectSets during processing are added in their offset
        // (global) coordinates. This happens whatever result type GetProcessResult returned, and
        // it also runs for the fail result built from an exception.
        processResult.MergeWithObjectSet(VisionObjectSets.GetOffsetedVisionObjectList());

        // Duplicate names are resolved before the reorder, because the reorder uses the name as a
        // tie-breaker. Objects with equal indexes then sort on names that are already distinct.
        ReplaceDuplicatedNames(processResult);
        // When indexes are preserved, the objects are reordered by their existing index values.
        // Otherwise the indexes are rewritten from the final order, so later steps always see
        // indexes 0..n-1.
        if (PreserveObjectIndexProperty)
        {
            ReorderObjectSetUsingIndexProperty(processResult);
        }
        else
        {
            OverrideObjectIndexPropertyUsingCollectionIndex(processResult);
        }
    }

    /// <summary>
    /// This renames every repeated name except the first in each group. For example, three objects
    /// named "Hole" keep the first name and give the next two the suffixes "pos_1" and "pos_2",
    /// joined with '_'. The order inside a group is the order in the current object collection, so
    /// the object that keeps its plain name depends on the merge order. The return value only
    /// reports whether any renaming happened.
    /// </summary>
    private static bool ReplaceDuplicatedNames<TProcessResult>(TProcessResult processResult) where TProcessResult : IProcessResult
    {
        // Verify that there are duplicated names
        var duplicatedGroups = processResult.Objects
            .GroupBy(o => o.Name)
            .Where(g => g.Count() > 1);

        // The grouping query is deferred, so it runs once here and again in the foreach. Names are
        // not changed between the two runs, so both runs see the same groups.
        if (!duplicatedGroups.Any())
        {
            return false;
        }

        Log.Warning("There are duplicated names. Position index will be added as a suffix.");

        // For each duplicated group, add sequential numeric suffix
        foreach (var group in duplicatedGroups)
        {
            // The group is copied to a list before names are changed, so renaming items does not
            // affect the group being iterated.
            var items = group.ToList();
            for (int i = 1; i < items.Count; i++)
            {
                items[i].AppendToName($"pos_{i}", '_');
            }
        }
        return true;
    }

    // This method reorders the object set based on the specified index property in the current object set
    private static void ReorderObjectSetUsingIndexProperty<TProcessResult>(TProcessResult processResult) where TProcessResult : IProcessResult
    {
        if (processResult.Objects is null || !processResult.Objects.Any())
        {
            return;
        }

        // OrderBy is stable, and equal indexes are ordered by name. The sorted copy replaces the
        // result's object set; the objects are not sorted in place.
        processResult.SetNewObjectSet(processResult.Objects
            .OrderBy(v => v.Index)
            .ThenBy(v => v.Name)
            .ToList());
    }

    // This method resets the index property in the current object set to  Index  based on its current position
    private static void OverrideObjectIndexPropertyUsingCollectionIndex<TProcessResult>(TProcessResult processResult) where TProcessResult : IProcessResult
    {
        // Indexes follow the current collection order. For example, three objects get 0, 1 and 2.
        // Any index set by the inspection logic is overwritten.
        var currentIndex = 0;
        foreach (var o in processResult.Objects)
        {
            o.SetIndex(currentIndex++);
        }
    }

    /// <summary>
    /// Crea un resultado de proceso con estado de error a partir de los detalles e imagen proporcionados.
    /// </summary>
    /// <param name="details">Descripción detallada de la causa del error, empleada en la inspección posterior.</param>
    /// <param name="explicitImage">
    /// Imagen de fallo a incluir en el resultado; debe ser la imagen fuente del procesado
    /// (<see cref="Source"/>). No debe ser <c>null</c> ni estar vacía.
    /// </param>
    /// <param name="explicitObjects">Objetos visuales a incluir explícitamente; si se proporcionan, sobreescriben los detectados.</param>
    /// <returns>Resultado de proceso con estado de error y los detalles proporcionados.</returns>
    protected virtual IProcessResult GetErrorProcessResult(string details,
                                                           Image<Bgr, byte> explicitImage,
                                                           IEnumerable<VisionObject> explicitObjects = null)
    {
        return new FailProcessResult(ProcessType, explicitImage, explicitObjects, details);
    }

    /// <summary>
    /// Crea un resultado de proceso con estado de error a partir de una excepción capturada durante el procesado.
    /// </summary>
    /// <param name="ex">Excepción que originó el fallo; su <see cref="Exception.Message"/> se usa como detalle del error.</param>
    /// <param name="explicitImage">
    /// Imagen de fallo a incluir en el resultado; debe ser la imagen fuente del procesado
    /// (<see cref="Source"/>). No debe ser <c>null</c> ni estar vacía.
    /// </param>
    /// <param name="explicitObjects">Objetos visuales a incluir explícitamente; si se proporcionan, sobreescriben los detectados.</param>
    /// <returns>Resultado de proceso con estado de error y los detalles proporcionados.</returns>
    protected virtual IProcessResult GetErrorProcessResult(Exception ex, Image<Bgr, byte> explicitImage,
                                                           IEnumerable<VisionObject> explicitObjects = null)
    {
        return new FailProcessResult(ProcessType, explicitImage, explicitObjects, ex.Message);
    }
    /// <summary>
    /// Obtiene el resultado final del proceso basado en los detalles del modelo y los parámetros proporcionados.
    /// </summary>
    /// <remarks>
    /// Implementar la lógica central de inspección del procesador. Este método se invoca una única vez por
    /// ciclo de captura a través de <see cref="GetProcessResultBase"/>, que gestiona los errores y el rellenado de los vision objects finalmente. <br />
    /// Usar <see cref="Source"/>, que contiene la versión rotada (<see cref="GetRotatedImageFromProcessModel" />)
    /// de la imagen del modelo, <br /><see cref="VisionObjectSets"/> para registrar las regiones detectadas y
    /// devolver el resultado mediante tipos como
    /// <see cref="PassProcessResult"/> o <see cref="FailProcessResult"/>, o mediante la construcción directa de
    /// tipos que implementan <see cref="IProcessResult"/>.
    /// </remarks>
    /// <param name="processModel">Modelo del proceso que contiene la configuración de ROI y de imagen.</param>
    /// <param name="parameters">Parámetros de proceso compartidos por todas las ROIs.</param>
    /// <returns>Resultado del proceso final, con o sin error según el tipo instanciado con los objetos visuales filtrados por la lógica de inspección correspondiente.</returns>
    protected abstract IProcessResult GetProcessResult(IProcessModel processModel, TProcessParameters parameters);

    /// <summary>
    /// Valida que exista un resultado previo exitoso en el gestor de objetos visuales para la etapa dependiente indicada por <paramref name="vstepId" />
    /// y obtiene los objetos visuales asociados a ese resultado previo.
    /// </summary>
    /// <param name="visionObjectManager">Gestor de objetos visuales que almacena los resultados previos.</param>
    /// <param name="vstepId">Id de la etapa dependiente cuya resultado previo se desea validar.</param>
    /// <param name="previousObjects">
    /// Lista de objetos visuales de solo lectura asociados al resultado previo de la etapa dependiente,
    /// si la validación es exitosa;
    /// </param>
    protected static void ValidatePreviousResultAndGetVObjects(IReadableVisionObjectManager visionObjectManager, int vstepId,
                                                               out IReadOnlyList<VisionObject> previousObjects)
    {
        ValidatePreviousResult(visionObjectManager, vstepId);

        previousObjects = visionObjectManager.GetRegisteredObjects(vstepId);

        // A passed result can still have no object list; that case is treated as an error.
        if (previousObjects is null)
        {
            throw new InvalidOperationException($"Dependable process result with step id: '{vstepId}' does not have a valid set of vision objects.");
        }
    }

    /// <summary>
    /// Valida que exista un resultado previo exitoso en el gestor de objetos visuales para la etapa dependiente indicada por <paramref name="vstepId" />.
    /// </summary>
    /// <param name="visionObjectManager">Gestor de objetos visuales que almacena los resultados previos.</param>
    /// <param name="vstepId">Identificador de la etapa dependiente cuyo resultado previo se desea validar.</param>
    /// <exception cref="InvalidOperationException">
    /// Se produce cuando el gestor no contiene un resultado previo asociado al <paramref name="vstepId" /> o cuando ese resultado previo indica
    /// fallo (<see cref="IProcessResult.Judge" />).
    /// </exception>
    protected static void ValidatePreviousResult(IReadableVisionObjectManager visionObjectManager, int vstepId)
    {
        // The two checks give separate messages: one for a step with no result at all, and one for
        // a step whose registered result failed.
        if (!visionObjectManager.Contains(vstepId))
        {
            throw new InvalidOperationException($"Dependable process with step id '{vstepId}' does not have any previous result.");
        }
        else if (!visionObjectManager.GetRegisteredResult(vstepId))
        {
            throw new InvalidOperationException($"Dependable process result with step id: '{vstepId}' failed.");
        }
    }

    /// <summary>
    /// Obtiene el objeto <see cref="PreprocessParamValue" /> asociado al parámetro especificado por <paramref name="paramName" /> en el
    /// preprocesador <paramref name="preprocess" />.
    /// </summary>
    /// <param name="preprocess">Instancia del preprocesador que contiene los valores de parámetro.</param>
    /// <param name="paramName">Nombre lógico del parámetro cuyo valor se desea obtener; no puede ser <see langword="null" /> ni estar vacío.</param>
    /// <returns>Instancia de <see cref="PreprocessParamValue" /> que contiene el valor del parámetro.</returns>

    protected static PreprocessParamValue GetPreprocessParamValueObj(IPreprocessModel preprocess, string paramName)
    {
        if (preprocess is null)
        {
            throw new ArgumentNullException(nameof(preprocess));
        }

        if (string.IsNullOrWhiteSpace(paramName))
        {
            throw new ArgumentException($"'{nameof(paramName)}' cannot be null or whitespace.", nameof(paramName));
        }

        // Names are compared ordinally, so the match is case-sensitive. This returns null when no
        // parameter has the name, and GetPreprocessParamValue turns that into an exception.
        return preprocess.PreprocessParamValues.FirstOrDefault(p => p.PreprocessParameter.Name.Equals(paramName, StringComparison.Ordinal));
    }

    /// <summary>
    /// Obtiene el valor del parámetro especificado por <paramref name="paramName" /> en el preprocesador <paramref name="preprocess" />.
    /// </summary>
    /// <typeparam name="TValue">Tipo al que se deberá convertir el valor del parámetro.</typeparam>
    /// <param name="preprocess">Instancia del preprocesador que contiene los valores de parámetro.</param>
    /// <param name="paramName">Nombre lógico del parámetro cuyo valor se desea obtener; no puede ser <see langword="null" /> ni estar vacío.</param>
    /// <returns>Valor correspondiente al parámetro indicado, convertido al tipo <typeparamref name="TValue" />.</returns>
    protected static TValue GetPreprocessParamValue<TValue>(IPreprocessModel preprocess, string paramName)
    {
        if (preprocess is null)
        {
            throw new ArgumentNullException(nameof(preprocess));
        }

        var actual = GetPreprocessParamValueObj(preprocess, paramName);

        if (actual is null)
        {
            throw new InvalidOperationException($"Could not find preprocess param value with name '{paramName}' for preprocess of type {preprocess.PreprocessType}.");
        }

        // The stored value is converted to TValue through Parse. A value that cannot be converted
        // fails here, not when the parameter is looked up.
        return actual.Value.Parse<TValue>();
    }

    /// <summary>
    /// Obtiene todos los preprocesadores de un tipo especificado asociados a un modelo de proceso.
    /// </summary>
    /// <param name="processModel">Modelo de proceso que contiene la lista de preprocesadores.</param>
    /// <param name="preprocessType">Tipo de preprocesador a filtrar; por ejemplo, <see cref="PreprocessType.Morphological" />.</param>
    /// <returns>
    /// Colección con los preprocesadores del tipo indicado, o <see langword="null" /> si el modelo de proceso no tiene
    /// preprocesadores.
    /// </returns>
    protected static IEnumerable<IPreprocessModel> GetAllPreprocessOfType(IProcessModel processModel,
                                                                          PreprocessType preprocessType)
    {
        if (processModel == null)
        {
            throw new ArgumentNullException(nameof(processModel));
        }

        var preprocesses = processModel.Preprocesses;

        // An empty preprocess list returns null. A non-empty list with no preprocess of the
        // requested type returns an empty sequence, so callers must handle both cases, as
        // HasMorphologicalPreprocess does with ?. and ?? false.
        if (!preprocesses.Any())
        {
            return null;
        }

        // The filter is deferred and runs each time the result is enumerated.
        return preprocesses.Where(p => p.PreprocessType.Equals(preprocessType));
    }

    /// <inheritdoc />
    /// <remarks>
    /// Esta función devuelve la definición de ROI que se utiliza para buscar objetos en el procesado. Cuando la definición actual es una ROI dual, usa la
    /// porción interna (zona de búsqueda efectiva) como template para la búsqueda, dejando la porción externa disponible para lógica de filtrado en
    /// los hijos. Para cualquier otro tipo de ROI, se retorna la definición tal cual.
    /// </remarks>
    public IRoiDefinition GetTemplateRoiDefinition(IRoiDefinition declaredRoi)
    {
        // Any ROI that is not dual is returned unchanged. For a dual ROI only the internal zone is
        // used for the search, so the outer zone stays out of the template.
        if (declaredRoi is not IDualRoiDefinition dual)
        {
            return declaredRoi;
        }

        return dual.GetInternalSearchZone();
    }

    /// <summary>
    /// Obtiene la primera definición de ROI del tipo especificado en la lista de definiciones de ROI del procesador.
    /// </summary>
    /// <param name="shapeType">Tipo de forma de ROI que se desea buscar (por ejemplo, <see cref="ShapeType.Rectangle"/>, <see cref="ShapeType.Circle"/>, etc.).</param>
    /// <remarks>La lista <see cref="RoiDefinitions"/> se rellena con las ROIs definidas en el modelo del proceso, por lo que es importante configurar correctamente el modelo.</remarks>
    /// <returns>La primera definición de ROI del tipo especificado</returns>
    protected IRoiDefinition GetFirstOrDefaultRoiDefinition(ShapeType shapeType)
    {
        // This returns null when no ROI of that shape type is defined.
        return RoiDefinitions.FirstOrDefault(r => r.RoiType.Equals(shapeType));
    }

    /// <summary>
    /// Obtiene todas las definiciones de ROI del tipo especificado en la lista de definiciones de ROI del procesador.
    /// </summary>
    /// <remarks>La lista <see cref="RoiDefinitions"/> se rellena con las ROIs definidas en el modelo del proceso, por lo que es importante configurar correctamente el modelo.</remarks>
    /// <param name="shapeType">Tipo de forma de ROI que se desea buscar (por ejemplo, <see cref="ShapeType.Rectangle"/>, <see cref="ShapeType.Circle"/>, etc.).</param>
    /// <returns>Todas las definiciones de ROI del tipo especificado.</returns>
    protected IEnumerable<IRoiDefinition> GetAllRoiDefinitions(ShapeType shapeType)
    {
        return RoiDefinitions.Where(r => r.RoiType.Equals(shapeType));
    }

    /// <summary>
    /// Crea una imagen ampliada a un tamaño mayor, manteniendo el contenido original en su posición correspondiente y rellenando el
    /// área adicional con color negro (o vacío).
    /// </summary>
    /// <typeparam name="TColor">Tipo de color de la imagen.</typeparam>
    /// <typeparam name="TDepth">Tipo de profundidad (datos subyacentes) de la imagen.</typeparam>
    /// <param name="image">Imagen original que se desea ampliar.</param>
    /// <param name="roi">ROI en la que se encuentra la imagen original, relativa al sistema de coordenadas global.</param>
    /// <param name="biggerSize">Tamaño de la imagen ampliada, que debe ser igual o mayor que el de la imagen original.</param>
    /// <returns>Imagen ampliada con el contenido original en su posición correspondiente y el resto en negro.</returns>
    protected static Image<TColor, TDepth> IncreaseImageSizeWBlackBackground<TColor, TDepth>(Image<TColor, TDepth> image,
                                                                                             IRoiDefinition roi,
                                                                                             Size biggerSize,
                                                                                             Point? offset = null)
    where TColor : struct, IColor
    where TDepth : new()
    {
        var blackBackground = new Image<TColor, TDepth>(biggerSize);
        // The new image starts filled with zeros, which is black for BGR. The pasted ROI uses the
        // default outside-data condition, and a null offset means no shift.
        return PasteImageResult(blackBackground, roi, image, default(DataOutsideRoiCondition), offset ?? Point.Empty);
    }

    /// <summary>
    /// Obtiene la imagen recortada del modelo de proceso correspondiente a la definición de ROI proporcionada,
    /// aplicando las condiciones de preprocesado configuradas en el proceso.
    /// </summary>
    /// <param name="processModel">Modelo del proceso que contiene la imagen original y las condiciones de preprocesado asociadas.</param>
    /// <param name="roi">ROI que se desea extraer al aplicar la imagen recortada.</param>
    /// <returns>Imagen recortada con las condiciones de preprocesado aplicadas, lista para continuar el flujo de inspección.</returns>
    protected Image<Bgr, byte> GetRoiPreprocessedImage(IProcessModel processModel,
                                                       IRoiDefinition roi,
                                                       List<IPreprocessModel> extraPreprocesses = null,
                                                       DataOutsideRoiCondition roiCondition = DataOutsideRoiCondition.RoiOnly,
                                                       Image<Bgr, byte> explicitImage = null,
                                                       Point? offset = null)
    {
        if (processModel is null)
        {
            throw new ArgumentNullException(nameof(processModel));
        }

        if (roi is null)
        {
            throw new ArgumentNullException(nameof(roi));
        }

        // The shallow copy gets its own RoiData, so the offset, mask condition and definitions
        // changed below do not change the caller's process model.
        var pm = processModel.GetShallowCopy(new RoiData(processModel.Roi)) as IMultiPreprocessModel;

        if (!processModel.ApplyPreprocessing)
        {
            // The list is replaced instead of cleared, so the original model's preprocess list is
            // not emptied through the shallow copy.
            pm.Preprocesses = [];
        }

        // Extra preprocesses are ignored when preprocessing is disabled for the process.
        if (processModel.ApplyPreprocessing && extraPreprocesses is not null)
        {
            AddExtraPreprocesses(ref pm, extraPreprocesses, processModel.Preprocesses);
        }

        if (explicitImage is not null)
        {
            // The explicit image replaces only the copy's current bitmap. The image is cropped and
            // preprocessed in place of the model's own bitmap.
            pm.SetCurrentBitmap(explicitImage.ToBitmap());
        }

        if (offset.HasValue)
        {
            // The offset is added to the ROI offset that is already there, not set in its place.
            // For example, an existing offset of (10, 5) plus (3, 2) gives (13, 5 + 2) = (13, 7).
            pm.Roi.Offset = new Point(pm.Roi.Offset.X + offset.Value.X, pm.Roi.Offset.Y + offset.Value.Y);
        }
        pm.Roi.MaskAplication = roiCondition;
        // Only the requested ROI stays in the copy, so preprocessing crops just this region.
        pm.Roi.Definitions = new List<IRoiDefinition> { roi };
        return ImagePreProcessing.PreProcessImage<Bgr, byte>(pm, ImagePreprocessorServiceContainer);
    }

    /// <summary>
    /// Preprocesa la imagen recortada a partir del modelo de imagen proporcionado, aplicando las condiciones de preprocesado
    /// configuradas en el proceso, si están permitidas.
    /// </summary>
    /// <param name="sourceModel">Modelo de imagen que contiene la imagen recortada, su localización y desplazamiento asociados al procesado</param>
    /// <param name="preprocesses">
    /// Condiciones de preprocesado a aplicar, que deben estar adaptadas a la imagen recortada
    /// contenida en <paramref name="sourceModel"/>.
    /// </param>
    /// <param name="preprocessorServiceContainer">
    /// Contenedor de servicios de preprocesadores de imagen, que deben estar adaptados a la imagen recortada
    /// contenida en <paramref name="sourceModel"/>.
    /// </param>
    /// <returns>Imagen preprocesada, o la imagen recortada original si no se aplica preprocesado.</returns>
    protected Image<Bgr, byte> PreprocessImageWhenAllowed(ImageRoiModel<Bgr, byte> sourceModel,
                                                          IReadOnlyCollection<IPreprocessModel> preprocesses,
                                                          IImagePreprocessorServiceContainer preprocessorServiceContainer)
    {
        // When preprocessing is disabled, the cropped image itself is returned, not a copy.
        if (!ApplyPreprocessing)
        {
            return sourceModel.Image;
        }

        return ImagePreProcessing.PreprocessAlreadyCroppedImage<Bgr, byte>(sourceModel, preprocesses, preprocessorServiceContainer);
    }

    private static void AddExtraPreprocesses(ref IMultiPreprocessModel processModel, ICollection<IPreprocessModel> extraPreprocesses,
                                             ICollection<IPreprocessModel> currentPreprocesses)
    {
        // With an empty extras list, the copy keeps the original preprocess list unchanged.
        if (!extraPreprocesses.Any())
        {
            return;
        }

        // A new list is assigned before anything is added, so the shared preprocess list of the
        // original model is never changed. The order is existing preprocesses first, then the
        // extras.
        processModel.Preprocesses = [];

        if (currentPreprocesses is not null && currentPreprocesses.Any())
        {
            foreach (var preprocess in currentPreprocesses)
            {
                processModel.Preprocesses.Add(preprocess);
            }
        }
        processModel.Preprocesses.AddRange(extraPreprocesses);
    }

    /// <summary>
    /// Copia pixel por pixel una imagen recortada sobre la posición global indicada por la <paramref name="roi" />, dentro de la
    /// imagen fuente
    /// </summary>
    /// <typeparam name="TColor">Tipo de color de la imagen.</typeparam>
    /// <typeparam name="TDepth">Tipo de profundidad (datos subyacentes) de la imagen.</typeparam>
    /// <param name="source">
    /// Imagen fuente sobre la cual se realiza la copia.
    /// </param>
    /// <param name="roi">
    /// ROI al que pertenece la imagen recortada, utilizada para calcular el rectángulo de destino en la imagen fuente.
    /// </param>
    /// <param name="roiImg">
    /// Imagen recortada cuyo contenido se copiará sobre la imagen resultante,
    /// en la posición y tamaño definidos por <paramref name="roi" />.
    /// </param>
    /// <param name="condition">
    /// Condición aplicada al dato exterior durante la copia, por ejemplo, dejar esa región vacía o copiarla
    /// como está en la imagen original.
    /// </param>
    /// <returns>
    /// Imagen fuente modificada con el contenido de <paramref name="roiImg" /> copiado en la región indicada por
    /// <paramref name="roi" />.
    /// </returns>
    protected static Image<TColor, TDepth> PasteImageResult<TColor, TDepth>(Image<TColor, TDepth> source, IRoiDefinition roi,
                                                                            Image<TColor, TDepth> roiImg, DataOutsideRoiCondition condition, Point offset)
    where TColor : struct, IColor
    where TDepth : new()
    {
        // A single ROI goes through the same collection path as the multi-paste, so both use one
        // set of merge rules.
        var pasteableModels = new ImageRoiModelCollection<TColor, TDepth>
        {
            new(roi, roiImg)
        };
        return PasteImageResults(source, pasteableModels, condition, offset);
    }

    /// <summary>
    /// Copia pixel por pixel todas las imágenes recortadas en las posiciones globales indicadas por las
    /// <paramref name="pasteableModels" />, dentro de la imagen fuente
    /// </summary>
    /// <typeparam name="TColor">Tipo de color de las imágenes.</typeparam>
    /// <typeparam name="TDepth">Tipo de profundidad (datos subyacentes) de las imágenes.</typeparam>
    /// <param name="source">
    /// Imagen fuente sobre la cual se realiza la copia.
    /// </param>
    /// <param name="pasteableModels">
    /// Colección de modelos de imágenes recortadas, cada uno de
    /// los cuales se copiará sobre la imagen resultante en la posición y tamaño definidos por su ROI correspondiente.
    /// </param>
    /// <param name="condition">
    /// Condición aplicada al dato exterior durante la copia, por ejemplo, dejar esa región vacía o copiarla
    /// como está en la imagen original.
    /// </param>
    /// <returns>
    /// Imagen fuente modificada con el contenido de cada <see cref="ImageRoiModel{TColor,TDepth}" /> copiado en las regiones
    /// indicadas por sus ROIs.
    /// </returns>
    protected static Image<TColor, TDepth> PasteImageResults<TColor, TDepth>(Image<TColor, TDepth> source,
                                                                              ImageRoiModelCollection<TColor, TDepth> pasteableModels,
                                                                              DataOutsideRoiCondition condition,
                                                                              Point offset)
        where TColor : struct, IColor
        where TDepth : new()
    {
        return BitmapMergeUtilities.GetResultingImage(source, pasteableModels, condition, offset);
    }

    /// <summary>
    /// Verifica si existe algún preprocesado morfológico definido dentro de un modelo para el tipo de operación indicado.
    /// </summary>
    /// <param name="processModel">Modelo del proceso que contiene la lista de preprocesadores y sus parámetros.</param>
    /// <param name="operation">Tipo de operación morfológica a comprobar.</param>
    protected static bool HasMorphologicalPreprocess(IProcessModel processModel, MorphologicalOperation operation)
    {
        // Every morphological preprocess must have an "operation" parameter. A missing one throws
        // instead of counting as no match.
        return GetAllPreprocessOfType(processModel, PreprocessType.Morphological)
            ?.Any(preprocess => GetPreprocessParamValue<MorphologicalOperation>(preprocess, "operation").Equals(operation)) ?? false;
    }

    /// <summary>
    /// Genera un modelo de preprocesado morfológico basado en la operación y el tamaño del kernel especificados.
    /// </summary>
    /// <param name="operation">Tipo de operación morfológica a configurar.</param>
    /// <param name="kernelSize">Tamaño del kernel a utilizar.</param>
    /// <returns>Un modelo de preprocesado listo para ser inyectado en el flujo de trabajo.</returns>
    protected static IPreprocessModel GenerateMorphologicalPreprocess(MorphologicalOperation operation, int kernelSize)
    {
        return PreprocessVisionDbCatalog.GeneratePreprocessModel(PreprocessType.Morphological,
                                                                 new Dictionary<string, object>
                                                                 {
                                                         { "operation", operation },
                                                                     { "kernelSize", kernelSize }
                                                                 });
    }

    /// <summary>
    /// Aplica el algoritmo de detección de bordes de Canny a la imagen fuente, utilizando los parámetros especificados para el umbral y
    /// el tamaño del kernel.
    /// </summary>
    /// <param name="source">Imagen de origen sobre la que se calcularán los bordes.</param>
    /// <param name="edgeParams">
    /// Parámetros de configuración para el cálculo de bordes, incluyendo tamaño de kernel y umbrales de
    /// Canny.
    /// </param>
    protected static Image<TColor, TDepth> GetCannyImage<TColor, TDepth>(Image<TColor, TDepth> source, IEdgeDetectionParameters edgeParams)
        where TColor : struct, IColor
        where TDepth : new()
    {
        return GALMEZAImaging.DetectEdgesCanny(source.Mat, edgeParams.CannyKernelSize, edgeParams.CannyLowerThreshold,
                                                  edgeParams.CannyUpperThreshold, edgeParams.CannyUseL2Gradient)
            .ToImage<TColor, TDepth>(false);
    }

    /// <summary>
    /// Obtiene la primera <see cref="IShapeInfo" /> válida dentro de un conjunto de objetos visuales, filtrando aquellos que no son una
    /// instancia de <typeparamref name="TShapeInfo" />.
    /// </summary>
    /// <typeparam name="TShapeInfo">Tipo de información de forma que se desea obtener.</typeparam>
    /// <param name="visionObjectSet">Información previa de objetos visuales obtenidos y sin obtener de tipo <see cref="IShapeInfo" />.</param>
    /// <returns>Información de forma de tipo <typeparamref name="TShapeInfo" />.</returns>
    /// <exception cref="InvalidOperationException">
    /// Se produce cuando no se encuentra ninguna instancia de
    /// <typeparamref name="TShapeInfo" /> válida en el conjunto de objetos visuales.
    /// </exception>
    protected static TShapeInfo GetFirstValidShapeInfo<TShapeInfo>(VisionObjectSet visionObjectSet, bool offseted)
        where TShapeInfo : class, IShapeInfo
    {
        // The offset flag chooses global or local coordinates. The first object whose shape info
        // is of the requested type wins, and the collection order decides which one.
        foreach (var visionObject in offseted ? visionObjectSet.OffsetedObjects : visionObjectSet.LocalObjects)
        {
            if (visionObject.ShapeInfo is TShapeInfo validShapeInfo)
            {
                return validShapeInfo;
            }
        }
        throw new InvalidOperationException("Matching result data does not contain a valid shape info of type '" + typeof(TShapeInfo).Name + "'.");
    }

    /// <summary>
    /// Extrae el punto de referencia contenido en la primera ROI de referencia de tipo punto (<see cref="IRoiDefinition" />).
    /// </summary>
    /// <param name="processModel">Modelo del proceso que contiene la ROI de referencia.</param>
    /// <returns>Punto de referencia en coordenadas enteras, o <see langword="null" /> si no se encuentra ninguna ROI de tipo punto.</returns>
    protected static Point? GetReferencePointIfAny(IProcessModel processModel)
    {
        // Only the first point-type reference ROI is used. Other reference ROIs are ignored, and
        // if that ROI is not a PointRoiDefinition the result is null.
        var referenceRoi = processModel.Roi.ReferenceRois.FirstOrDefault(roi => roi.RoiType.Equals(ShapeType.Point));
        if (referenceRoi is PointRoiDefinition point)
        {
            // The reference point is converted to integer coordinates, so any fractional part from
            // the ROI definition is dropped.
            return point.GetPoint().ToIntegerPoint();
        }
        return null;
    }

    /// <summary>
    /// Obtiene el bitmap asociado al modelo de proceso, seleccionando explícitamente el tipo de imagen especificado.
    /// </summary>
    /// <param name="processModel">Modelo del proceso que contiene el bitmap original y los metadatos asociados.</param>
    /// <param name="explicitImageType">Tipo de imagen explícito a utilizar al obtener el bitmap.</param>
    /// <returns>Bitmap correspondiente al tipo de imagen indicado.</returns>
    protected static Bitmap GetBitmapFromProcessModel(IProcessModel processModel, ProcessImageType explicitImageType)
    {
        if (processModel == null)
        {
            throw new ArgumentNullException(nameof(processModel));
        }

        Bitmap processImage = null;
        var prevBitmapType = processModel.ProcessBitmapType;
        try
        {
            // The model is switched temporarily only because its Bitmap property follows the
            // current bitmap type. Callers see no lasting change on the model.
            processModel.SetBitmapType(explicitImageType);
            processImage = processModel.Bitmap;
        }
        finally
        {
            // The previous bitmap type is restored in a finally block, so the shared process model
            // never stays switched to the explicit type, even when reading the bitmap throws. The
            // bitmap is read before the restore, so the returned image belongs to the requested
            // type and not the configured one.
            processModel.SetBitmapType(prevBitmapType);
        }
        return processImage;
    }

    /// <summary>
    /// Obtiene el identificador numérico de la ROI proporcionada, o <c>0</c> si la ROI es <c>null</c>.
    /// </summary>
    /// <param name="roi">Definición de la ROI de la que se desea extraer el identificador.</param>
    /// <returns>Identificador de la ROI.</returns>
    protected int GetRoiId(IRoiDefinition roi) => roi?.Id ?? 0;

    #endregion
}
