/*
 * Deregisters an operation. The operation is restored, and a reference-count query sent over the
 * bus must report no dependants. Only then is the operation removed inside a unit of work.
 * Not-found and has-dependants cases each return one event and write nothing; success returns a
 * deregistered event.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.Operacoes;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.Operacoes.Dados;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.Operacoes.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloAtividade.AgregadoOperacao;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloAtividade;
using Solribex.Dominio.Aplicacao;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloAtividade.Operacoes;

sealed class CasoUsoDescadastrarOperacao : CommandHandler<DescadastrarOperacao>
{
    readonly Bus bus;

    readonly RepositorioOperacao repositorioOperacao;

    readonly UnitOfWorkFactory unitOfWorkFactory;

    public CasoUsoDescadastrarOperacao(Bus bus, RepositorioOperacao repositorioOperacao, UnitOfWorkFactory unitOfWorkFactory)
    {
        this.bus = bus;
        this.repositorioOperacao = repositorioOperacao;
        this.unitOfWorkFactory = unitOfWorkFactory;
    }

    public async Task<IEnumerable<EventMessage>> Handle(DescadastrarOperacao request, CancellationToken cancellationToken)
    {
        var identidade = new IdentidadeOperacao(request.Identidade);

        var operacao = await repositorioOperacao.Restaurar(identidade, cancellationToken).NoSync();

        if (operacao == null)
            return Resultado.Evento(new OperacaoNaoEncontrada(request.Identidade));

        // The reference count is computed only after the operation is known to exist, so a missing
        // operation never triggers the query.
        var referenciasOperacao = await CalcularReferenciasOperacao(identidade, cancellationToken).NoSync();

        // Any positive total blocks removal. For example, a Total of 1 returns the not-permitted
        // event, and only a Total of 0 proceeds.
        if (referenciasOperacao.Total > 0)
            return Resultado.Evento(new NaoPermitidoDescadastrarOperacaoComSubordinados(identidade.Valor));

        using var unitOfWork = unitOfWorkFactory.Create(cancellationToken);

        await unitOfWork.Begin().NoSync();
        await repositorioOperacao.Remover(operacao, unitOfWork.Context).NoSync();
        unitOfWork.Commit();

        return Resultado.Evento(new OperacaoDescadastrada(request.Identidade));
    }

    /// <summary>
    /// The sum comes from whatever handles ObterSomaReferenciasOperacao on the bus; this class only
    /// interprets its Total.
    /// </summary>
    Task<SomaReferenciasOperacao> CalcularReferenciasOperacao(IdentidadeOperacao identidade, CancellationToken cancellationToken)
    {
        var query = new ObterSomaReferenciasOperacao(identidade.Valor);

        return bus.Send(query, cancellationToken);
    }
}
