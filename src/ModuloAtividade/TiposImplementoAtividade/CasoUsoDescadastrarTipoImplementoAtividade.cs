/*
 * Deletes the settings that link an implement type to an activity. The composite key is built from
 * the two raw ids in the command. The handler restores the entry and returns a not-found event
 * carrying both ids when it is absent. Otherwise it removes the entry in a unit of work. It then
 * reports TipoImplementoAtividadeDescadastrado with the transit and working values of the removed
 * entry.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.TiposImplementoAtividade;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.TiposImplementoAtividade.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloAtividade.AgregadoTipoImplementoAtividade;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloAtividade;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloAtividade.TiposImplementoAtividade
{
    internal sealed class CasoUsoDescadastrarTipoImplementoAtividade : CommandHandler<DescadastrarTipoImplementoAtividade>
    {
        private readonly Bus bus;
        private readonly RepositorioTipoImplementoAtividade repositorioTipoImplementoAtividade;
        private readonly UnitOfWorkFactory                  unitOfWorkFactory;

        public CasoUsoDescadastrarTipoImplementoAtividade(
            Bus bus,
            RepositorioTipoImplementoAtividade repositorioTipoImplementoAtividade,
            UnitOfWorkFactory unitOfWorkFactory
        )
        {
            this.bus                           = bus;
            this.repositorioTipoImplementoAtividade = repositorioTipoImplementoAtividade;
            this.unitOfWorkFactory             = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(DescadastrarTipoImplementoAtividade request,
                                                            CancellationToken                   cancellationToken)
        {
            // The key is the pair of ids. For example, TipoImplemento 4 with Atividade 7 looks up
            // the entry (4, 7).
            var identidade = new IdentidadeTipoImplementoAtividade(
                new IdentidadeTipoImplemento(request.TipoImplemento),
                new IdentidadeAtividade(request.Atividade)
            );

            TipoImplementoAtividade tipoImplementoAtividade = await repositorioTipoImplementoAtividade
               .Restaurar(
                    identidade,
                    cancellationToken
                ).NoSync();

            // Both raw ids go into the not-found event, so the caller can tell which pair was
            // missing.
            if (tipoImplementoAtividade == null)
                return Resultado.Evento(new TipoImplementoAtividadeNaoEncontrado(request.TipoImplemento,
                                                                                 request.Atividade));

            // Begin must run before Remover, since the removal uses the unit of work's Context.
            // The using block disposes it afterward.
            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();

                await repositorioTipoImplementoAtividade.Remover(
                    tipoImplementoAtividade,
                    unitOfWork.Context
                ).NoSync();
                
                unitOfWork.Commit();
            }
            
            
            // The values are read from the in-memory aggregate restored before removal, so the
            // event describes the entry that was deleted.
            return Resultado.Evento(
                new TipoImplementoAtividadeDescadastrado(
                    request.TipoImplemento,
                    request.Atividade,
                    tipoImplementoAtividade.RpmMinimoTranslado,
                    tipoImplementoAtividade.RpmMaximoTranslado,
                    tipoImplementoAtividade.VelocidadeMinimaTranslado?.Value,
                    tipoImplementoAtividade.VelocidadeMaximaTranslado?.Value,
                    tipoImplementoAtividade.RpmMinimoTrabalho,
                    tipoImplementoAtividade.RpmMaximoTrabalho,
                    tipoImplementoAtividade.VelocidadeMinimaTrabalho?.Value,
                    tipoImplementoAtividade.VelocidadeMaximaTrabalho?.Value
                )
            );
        }
    }
}
