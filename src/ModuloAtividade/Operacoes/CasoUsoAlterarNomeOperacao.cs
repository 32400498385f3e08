/*
 * Renames an operation. The stored operation is restored by identity and the aggregate is asked to
 * change its name. The new name is then checked against existing operation names, and the
 * operation is saved inside a unit of work. Each exit path returns at most one event: not found,
 * name already taken, or renamed. When the aggregate reports no change, it returns none. Nothing
 * is written on any exit path except the last.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.Operacoes;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.Operacoes.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloAtividade.AgregadoOperacao;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloAtividade;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Domain.Model;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloAtividade.Operacoes;

sealed class CasoUsoAlterarNomeOperacao : CommandHandler<AlterarNomeOperacao>
{
    readonly RepositorioOperacao repositorioOperacao;

    readonly UnitOfWorkFactory unitOfWorkFactory;

    public CasoUsoAlterarNomeOperacao(RepositorioOperacao repositorioOperacao, UnitOfWorkFactory unitOfWorkFactory)
    {
        this.repositorioOperacao = repositorioOperacao;
        this.unitOfWorkFactory = unitOfWorkFactory;
    }
    
    public async Task<IEnumerable<EventMessage>> Handle(AlterarNomeOperacao request, CancellationToken cancellationToken)
    {
        // A null result from Restaurar is the only signal that the operation does not exist.
        var operacao = await repositorioOperacao.Restaurar(new IdentidadeOperacao(request.Identidade), cancellationToken).NoSync();

        if (operacao == null)
            return Resultado.Evento(new OperacaoNaoEncontrada(request.Identidade));

        var nome = new NomeEntidade(request.NovoNome);

        var eventos = operacao.AlterarNome(nome);

        // The no-change test runs before the uniqueness lookup. Resubmitting the current name
        // therefore skips the repository query and yields no event instead of a possible
        // duplicate-name event.
        if (eventos.ContainsAnyOfType<NenhumaAlteracaoFoiRealizada>())
            return Resultado.NenhumEvento;

        // At this point the in-memory aggregate already carries the new name. Returning here
        // simply discards it unsaved.
        if (await repositorioOperacao.NomeExiste(nome, cancellationToken).NoSync())
            return Resultado.Evento(new NomeOperacaoJaExiste(nome.Valor));

        // The using declaration disposes the unit of work when the method exits. If Salvar throws,
        // Commit is never reached.
        using var unitOfWork = unitOfWorkFactory.Create(cancellationToken);

        await unitOfWork.Begin().NoSync();
        await repositorioOperacao.Salvar(operacao, unitOfWork.Context).NoSync();
        unitOfWork.Commit();

        // The event echoes the raw request text rather than nome.Valor.
        return Resultado.Evento(new NomeOperacaoAlterado(request.Identidade, request.NovoNome));
    }
}
