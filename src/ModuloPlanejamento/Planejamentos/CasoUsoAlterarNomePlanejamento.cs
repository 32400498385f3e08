/*
 * Renames a planning. The handler restores the aggregate, skips the call when the name is
 * unchanged, and rejects a name already taken. Otherwise it saves the aggregate inside a unit of
 * work and returns a single rename event.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPlanejamento.Planejamentos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPlanejamento.Planejamentos.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloPlanejamento.AgregadoPlanejamento;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloPlanejamento;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloPlanejamento.Planejamentos
{
    internal sealed class CasoUsoAlterarNomePlanejamento : CommandHandler<AlterarNomePlanejamento>
    {
        private readonly RepositorioPlanejamento repositorioPlanejamento;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoAlterarNomePlanejamento(RepositorioPlanejamento repositorioPlanejamento, UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioPlanejamento = repositorioPlanejamento;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(AlterarNomePlanejamento request, CancellationToken cancellationToken)
        {
            var planejamento = await repositorioPlanejamento.Restaurar(new IdentidadePlanejamento(request.Identidade), cancellationToken).NoSync();

            // The repository returns null for an unknown identity. That case becomes the only
            // event and nothing else runs.
            if (planejamento is null) return Resultado.Evento(new PlanejamentoNaoEncontrado(request.Identidade));

            var nomePlanejamento = new NomeEntidade(request.NovoNome);

            var eventos = planejamento.AlterarNome(nomePlanejamento);

            // The aggregate decides whether the name differs. An unchanged name returns no events,
            // with no query or save.
            if (eventos.ContainsAnyOfType<NenhumaAlteracaoFoiRealizada>()) return Resultado.NenhumEvento;

            // Uniqueness is checked only after a real change, so the planning's own current name
            // is never found as a conflict.
            var nomeFoiEncontrado = await repositorioPlanejamento.NomeExiste(nomePlanejamento, cancellationToken).NoSync();

            if (nomeFoiEncontrado) return Resultado.Evento(new NomePlanejamentoJaExiste(nomePlanejamento.Valor));

            // Begin must precede Salvar so the save runs in the unit of work's Context. Commit is
            // reached only if the save does not throw.
            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();

                await repositorioPlanejamento.Salvar(planejamento, unitOfWork.Context).NoSync();

                unitOfWork.Commit();
            }

            // The event echoes the request values, not the events returned by AlterarNome.
            return Resultado.Evento(new NomePlanejamentoAlterado(request.Identidade, request.NovoNome));
        }
    }
}
