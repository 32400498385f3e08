/*
 * Registers new operations under an activity. Two commands are served: one where the repository
 * generates the identity and one where the caller supplies it. Both first convert the request into
 * Atributos and run the same pre-validation: the name must be unused and the activity must exist.
 * The supplied-identity path then also rejects an identity already in use. Both paths finish in
 * the shared private Handle, which builds the aggregate, adds it in a unit of work and returns a
 * single registration event. Each rejection returns one event and writes nothing.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.Atividades.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.Operacoes;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.Operacoes.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloAtividade.AgregadoAtividade;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloAtividade.AgregadoOperacao;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloAtividade;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Domain.Model;
using Solribex.Infrastructure.DependencyInversion;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloAtividade.Operacoes;

/// <summary>
/// The class is registered as a transient implementation of both command handler interfaces, under
/// the same dependency tag.
/// </summary>
[Implementation(typeof(CommandHandler<CadastrarOperacao>), InstanceMode.Transient, Tags = (int)TagDependencia.CapacidadeCampoComInversaoDependencias)]
[Implementation(typeof(CommandHandler<CadastrarOperacaoComIdentidade>), InstanceMode.Transient, Tags = (int)TagDependencia.CapacidadeCampoComInversaoDependencias)]
sealed class CasoUsoCadastrarOperacao : CommandHandler<CadastrarOperacao>,
                                        CommandHandler<CadastrarOperacaoComIdentidade>
{
    readonly RepositorioOperacao repositorioOperacao;

    readonly RepositorioAtividade repositorioAtividade;

    readonly UnitOfWorkFactory unitOfWorkFactory;

    public CasoUsoCadastrarOperacao(RepositorioOperacao repositorioOperacao,
                                   RepositorioAtividade repositorioAtividade,
                                   UnitOfWorkFactory unitOfWorkFactory)
    {
        this.repositorioOperacao = repositorioOperacao;
        this.repositorioAtividade = repositorioAtividade;
        this.unitOfWorkFactory = unitOfWorkFactory;
    }
    
    public async Task<IEnumerable<EventMessage>> Handle(CadastrarOperacao request, CancellationToken cancellationToken)
    {
        var atributos = new Atributos(request.IdentidadeAtividade, request.Nome, request.Risco, request.Prevencao);

        // PreValidacao returns null when every check passes, and otherwise returns the event
        // describing the first failure.
        var erros = await PreValidacao(atributos, cancellationToken).NoSync();
        
        if (erros != null)
            return erros;

        // The identity is requested only after validation succeeds, so rejected requests never
        // consume a new identity.
        var identidade = await repositorioOperacao.CriarNovaIdentidade(cancellationToken).NoSync();

        return await Handle(identidade, atributos, cancellationToken).NoSync();
    }
    
    public async Task<IEnumerable<EventMessage>> Handle(CadastrarOperacaoComIdentidade request, CancellationToken cancellationToken)
    {
        var atributos = new Atributos(request.IdentidadeAtividade, request.Nome, request.Risco, request.Prevencao);

        var erros = await PreValidacao(atributos, cancellationToken).NoSync();
        
        if (erros != null)
            return erros;

        var identidade = new IdentidadeOperacao(request.Identidade);
        // The identity check runs after pre-validation. A request that both reuses a name and
        // reuses an identity is therefore reported only as a name conflict.
        var identidadeEncontrada = await repositorioOperacao.Existe(identidade, cancellationToken).NoSync();
        
        if (identidadeEncontrada)
            return Resultado.Evento(new IdentidadeOperacaoJaExiste(request.Identidade));
        
        return await Handle(identidade, atributos, cancellationToken).NoSync();
    }

    /// <summary>
    /// Checks the name first and the activity second, stopping at the first failure. Each check is
    /// a separate repository query.
    /// </summary>
    async Task<IEnumerable<EventMessage>> PreValidacao(Atributos atributos, CancellationToken cancellationToken)
    {
        var nomeFoiEncontrado = await repositorioOperacao.NomeExiste(atributos.Nome, cancellationToken).NoSync();

        if (nomeFoiEncontrado)
            return Resultado.Evento(new NomeOperacaoJaExiste(atributos.Nome.Valor));

        var atividadeFoiEncontrada = await repositorioAtividade.Existe(atributos.Atividade, cancellationToken).NoSync();

        if (!atividadeFoiEncontrada)
            return Resultado.Evento(new AtividadeNaoEncontrada(atributos.Atividade.Valor));

        return null;
    }

    /// <summary>
    /// Shared final step for both public handlers. By this point the identity and attributes have
    /// already been validated by the caller.
    /// </summary>
    async Task<IEnumerable<EventMessage>> Handle(IdentidadeOperacao identidade, Atributos atributos, CancellationToken cancellationToken)
    {
        var operacao = new Operacao(identidade, atributos.Atividade, atributos.Nome);

        // The events returned by DefinirRecomendacao are not used. The recommendation is reflected
        // only in the saved state and the final event.
        if (atributos.Recomendacao != null)
            operacao.DefinirRecomendacao(atributos.Recomendacao);

        using var unitOfWork = unitOfWorkFactory.Create(cancellationToken);

        await unitOfWork.Begin().NoSync();
        // Adicionar is used here because the operation is new, whereas the change handlers use
        // Salvar.
        await repositorioOperacao.Adicionar(operacao, unitOfWork.Context).NoSync();
        unitOfWork.Commit();
        
        // All fields come from the constructed aggregate, so a null recommendation leaves both
        // risk fields null in the event.
        return Resultado.Evento(new OperacaoCadastrada(operacao.Identidade.Valor, operacao.Atividade.Valor, operacao.Nome.Valor, operacao.Recomendacao?.DescricaoRisco, operacao.Recomendacao?.InstrucoesPrevencao));
    }
    
    /// <summary>
    /// Converts the raw request fields into domain values once, so both command handlers share the
    /// same validation input.
    /// </summary>
    readonly struct Atributos
    {
        public readonly IdentidadeAtividade Atividade;

        public readonly NomeEntidade Nome;

        public readonly PrevencaoDeRisco Recomendacao;

        public Atributos(int atividade, string nome, string risco, string prevencao)
        {
            Atividade =new IdentidadeAtividade(atividade);
            Nome = new NomeEntidade(nome);
            // Recomendacao is null whenever Construir returns null, and both later uses of it
            // check for that.
            Recomendacao = PrevencaoDeRisco.Construir(risco, prevencao);
        }
    }
}
